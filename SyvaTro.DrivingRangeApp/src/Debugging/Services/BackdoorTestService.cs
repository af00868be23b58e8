/*
 * Debug helpers that fire a simulated ball launch at the site server and force a logout.
 * SimulateRandomShot picks one of four launch kinds at random and aims at the session's current
 * target, or at a random site target if the session has none. It then hands the request to the
 * shot service. Logout delegates to the login service.
 */
namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    using System;
    using System.Linq;
    using SyvaTro.Api.Range.Abstractions.Models.Simulator;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;

    public class BackdoorTestService
    {
        private readonly ISimulateShotService _shotService;
        private readonly ISessionService _sessionService;
        private readonly ISiteService _siteService;
        private readonly ILoginService _loginService;

        public BackdoorTestService(
            ISimulateShotService shotService, 
            ISessionService sessionService, 
            ISiteService siteService,
            ILoginService loginService)
        {
            _shotService = shotService;
            _sessionService = sessionService;
            _siteService = siteService;
            _loginService = loginService;
        }

        public void SimulateRandomShot()
        {
            // Ordering by fresh GUIDs shuffles the four launch kinds, so First takes one at
            // random.
            var launchCommand =
                new[] { SimulateBallLaunch.Driver, SimulateBallLaunch.Default, SimulateBallLaunch.SixIron, SimulateBallLaunch.ThreeWood }
                .OrderBy(x => Guid.NewGuid())
                .First();

            // If neither the session nor the site has a target, target stays null and TargetId is
            // sent as null; an empty Targets list makes First throw.
            var target = _sessionService.Target ?? _siteService.Targets?.OrderBy(x => Guid.NewGuid()).First();

            var request = new SimulateShotRequest { TargetId = target?.Id, SpeedFactor = 1, SimulateBallLaunch = launchCommand };
            _shotService.SimulateShotOnSiteServer(request);
        }

        public void Logout()
        {
            _loginService.Logout(true);
        }
    }
}
