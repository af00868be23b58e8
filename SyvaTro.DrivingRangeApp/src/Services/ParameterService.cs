/*
 * Builds the list of TM parameters for the current session type and caches it until that type
 * changes.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ParameterService : IParameterService
    {
        private readonly ISessionService _sessionService;
        private IList<TMParameter> _availableParameters;
        private SessionType _lastSessionType;

        public ParameterService(ISessionService sessionService)
        {
            _sessionService = sessionService;
        }

        public IList<TMParameter> AvailableParameters
        {
            get { return GetParameters(); }
        }

        private IList<TMParameter> GetParameters()
        {
            // Rebuilds on the first call, or when the session type differs from the one recorded
            // at the last Range build.
            if (_availableParameters == null || _lastSessionType != _sessionService.CurrentSessionType)
            {
                _availableParameters = new List<TMParameter>();
                // Only Range adds entries. Any other type gets an empty list and leaves
                // _lastSessionType unchanged, so later calls keep rebuilding while the type
                // differs.
                if (_sessionService.CurrentSessionType == SessionType.Range)
                {
                    // Each entry takes an index, a name and a flag; of the eight, only
                    // TargetDistance passes false.
                    _availableParameters.Add(new TMParameter(0, "CarryActual", true));
                    _availableParameters.Add(new TMParameter(1, "Total", true));
                    _availableParameters.Add(new TMParameter(2, "BallSpeed", true));
                    _availableParameters.Add(new TMParameter(3, "MaxHeight", true));
                    _availableParameters.Add(new TMParameter(4, "LaunchAngle", true));
                    _availableParameters.Add(new TMParameter(5, "LaunchDirection", true));
                    _availableParameters.Add(new TMParameter(6, "CarrySideActual", true));
                    _availableParameters.Add(new TMParameter(7, "TargetDistance", false));
                    _lastSessionType = SessionType.Range;
                }
            }

            return _availableParameters;
        }
    }
}
