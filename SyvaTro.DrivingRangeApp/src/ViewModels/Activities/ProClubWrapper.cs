using System;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    /// <summary>
    /// Club copy compared by name, type and tags rather than by reference; tags are sorted by value
    /// so the hash does not depend on input order.
    /// </summary>
    public class ProClubWrapper : Club
    {
        public StrokeTag[] Tags { get; }
        public string OrderId { get; }
        public ProClubWrapper(Club club, StrokeTag[] tags)
        {
            OrderId = club.Id;
            Name = club.Name;
            ShortName = club.ShortName;
            Type = club.Type;
            Tags = tags?.OrderBy(t => t.value).ToArray();
        }

        /// <summary>
        /// With tags on both sides the two tag sets must match by value and length; two wrappers
        /// without tags are equal when name and type match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ProClubWrapper))
                return false;
            var c = obj as ProClubWrapper;
            if (c.Tags != null && Tags != null)
                return Name == c.Name && Type == c.Type && c.Tags.All(x => Tags.Any(y => y.value == x.value)) && c.Tags.Length == Tags.Length;
            else if (c.Tags != null || Tags != null)
                return false;
            return Name == c.Name && Type == c.Type;
        }

        /// <summary>
        /// Hash combines tag values as tagsHash*31+hash, starting from 1; null tag values are skipped.
        /// </summary>
        public override int GetHashCode()
        {
            var tagsHash = 1;
            if (Tags != null)
                foreach (var item in Tags)
                {
                    if (item.value != null)
                        tagsHash = tagsHash * 31 + item.value.GetHashCode();
                }
            
            return Name.GetHashCode() ^ Type.GetHashCode() ^ tagsHash;

        }
    }
}
