/*
 * Describes an invitation sent from one player, with Activity and To annotated as nullable while
 * From is not.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Data;

namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    public class Invitation : LinkObject
    {
        public string Id { get; set; }
        public Activity? Activity { get; set; }
        public DateTimeOffset SentAt { get; set; }
        public ActivityPlayer From { get; set; }
        public ActivityPlayer? To { get; set; }
    }
}
