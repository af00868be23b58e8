/*
 * Pairs a temporary token item with a session.
 */
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class PlayerItem
    {
        public TemporaryTokenItem TokenItem { get; set; }
        public Session Session { get; set; }
    }
}
