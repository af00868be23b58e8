/*
 * Lazily builds the fixed list of fourteen pro parameters with ids 0 to 13, each created with the
 * flag set to true. The list is stored in a field, so later reads of AvailableParameters get the
 * same instance and see any changes callers made to it. The list is built again whenever the
 * IsNullOrEmpty check passes.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ProParameterService : IParameterService
    {

        private IList<TMParameter> _availableProParameters;

        /// <summary>
        /// Each read goes through GetParameters, so the first access fills the field.
        /// </summary>
        public IList<TMParameter> AvailableParameters => GetParameters();

        private IList<TMParameter> GetParameters()
        {
            if(_availableProParameters.IsNullOrEmpty())
                _availableProParameters = new List<TMParameter>
            {
                new TMParameter(0, "Carry", true),
                new TMParameter(1, "Total", true),
                new TMParameter(2, "CarrySide", true),
                new TMParameter(3, "Curve", true),
                new TMParameter(4, "MaxHeight", true),
                new TMParameter(5, "BallSpeed", true),
                new TMParameter(6, "LaunchAngle", true),
                new TMParameter(7, "SpinRate", true),
                new TMParameter(8, "LaunchDirection", true),
                new TMParameter(9, "ClubSpeed", true),
                new TMParameter(10, "SmashFactor", true),
                new TMParameter(11, "AttackAngle", true),
                new TMParameter(12, "FaceToPath", true),
                new TMParameter(13, "ClubPath", true),
            };

            return _availableProParameters;
        }
    }
}
