using System;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.DrivingRangeApp.Services;

namespace SyvaTro.DrivingRangeApp.Models.Login
{
    /// <summary>
    /// Result of a third-party login. It carries both a Syvatro token and the provider token, plus
    /// the refresh data.
    /// </summary>
    public class SocialLoginResponseModel
    {
        public string SyvatroToken { get; set; }

        public string Token { get; set; }

        public string RefreshToken { get; set; }

        public DateTimeOffset TokenExpiration { get; set; }

        public ILogin Login { get; set; }
        public string FacebookEmail { get; set; }
    }
}
