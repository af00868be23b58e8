using System;

namespace SyvaTro.Api.Range.Abstractions.Models.PinCodes
{
    /// <summary>
    /// A quick-login pin handed out for a host; "refresh" and "release" links come with it.
    /// </summary>
    public class PinCodeModel : LinkObject
    {
        public string PinCode { get; set; }
        public string Token { get; set; }
        public string SessionId { get; set; }
        public DateTime ExpireDateTime { get; set; }
    }
}
