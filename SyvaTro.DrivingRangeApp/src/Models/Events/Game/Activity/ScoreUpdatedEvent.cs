/*
 * Declares a score update event whose arguments describe one stroke for a player, with optional
 * score items, a distance and a raw JSON payload. The arguments can also render themselves as
 * multi-line text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game.Activity
{
    public class ScoreUpdatedEvent : TacPubSubEvent<ScoreUpdatedEventArgs> { }


    public class ScoreUpdatedEventArgs
    {
        public String PlayerId { get; set; }
        /// <summary>
        /// Nullable, and a null score prints as nothing in ToString.
        /// </summary>
        public Int32? Score { get; set; }
        public List<ScoreItem> ScoreItems { get; set; }
        public Guid StrokeId { get; set; }
        public Boolean UpdateOfPreviousScore { get; set; }
        public float Distance { get; set; }
        public JToken Payload { get; set; }

        /// <summary>
        /// The first line always lists the scalar fields. A bracketed block follows only when
        /// ScoreItems is non-null, with one tab-indented line per item: two items give five lines
        /// in total, and an empty list gives only the two bracket lines.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine($"ScoreUpdatedEventArgs. PlayerId: {PlayerId}, StrokeId: {StrokeId}, Score: {Score}, UpdateOfPreviousScore: {UpdateOfPreviousScore}, Distance: {Distance}");

            if (ScoreItems != null)
            {
                result.AppendLine("\tScoreItems: [");
                foreach (var item in ScoreItems)
                {
                    result.AppendLine("\t\t" + item.ToString());
                }
                result.AppendLine("\t]");
            }

            return result.ToString();
        }
    }
}
