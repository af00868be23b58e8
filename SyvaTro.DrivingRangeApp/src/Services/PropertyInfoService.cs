/*
 * Looks up a named measurement format in Formatting.Current, but only during a range session;
 * other session types get null. Any exception thrown by the session read or the lookup is logged
 * as critical, and null is returned instead.
 */
using System;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class PropertyInfoService : IPropertyInfoService
    {
        private readonly ILogger<PropertyInfoService> _logger;
        private readonly ISessionService _sessionService;

        public PropertyInfoService(ILogger<PropertyInfoService> logger, ISessionService sessionService)
        {
            _logger = logger;
            _sessionService = sessionService;
        }

        public IMeasurementPropertyFormatInfo GetMeasurementPropertyFormatInfo(string formatInfo)
        {
            try
            {
                if (_sessionService.CurrentSessionType == SessionType.Range)
                {
                    return Formatting.Current[formatInfo];
                }
            }
            catch (Exception ex)
            {
                // CurrentSessionType is read again here, so the message shows the value at the
                // time of the failure.
                _logger.LogCritical(ex, $"Setting up formatting for {_sessionService.CurrentSessionType} failed");
                return null;
            }

            return null;
        }
    }
}
