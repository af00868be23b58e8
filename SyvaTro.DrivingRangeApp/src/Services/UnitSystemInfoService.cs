/*
 * Defines six unit systems, resolves the active one and converts distances and speeds. The active
 * system comes from the stored settings code, else from the device locale's country code, else
 * European. Assigning Current stores the system's first code in settings, switches both global
 * Formatting.Current settings and the distance unit, then publishes UnitsChangedEvent with the old
 * and new systems. The constructor resolves Current once so formatting matches the stored setting
 * from the start. The conversion methods multiply by a factor for one unit taken from the measures
 * library.
 */
using System;
using System.Linq;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Units = SyvaTro.Api.Measures.Units;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class UnitSystemInfoService : IUnitSystemInfoService
    {
        #region Variables

        private readonly IQuavitoEventService _eventService;
        private readonly ISettingsService _settingsService;
        private readonly ISystemInfoService _systemInfoService;

        /// <summary>
        /// The first argument lists the codes matched against settings and locale, so US and GB
        /// both map to the Us system.
        /// </summary>
        private static readonly UnitSystemInfo _metric = new UnitSystemInfo(new[] { "SI" }, "Metric", "m/s, m", "Metric");
        private static readonly UnitSystemInfo _europeanKilometer = new UnitSystemInfo(new[] { "EU_KMPH" }, "EuropeanKilometer", "km/h, m", "EuropeanKilometer");
        private static readonly UnitSystemInfo _european = new UnitSystemInfo(new[] { "EU" }, "European", "mph, m", "European");
        private static readonly UnitSystemInfo _us = new UnitSystemInfo(new[] { "US", "GB" }, "Us", "mph, yds/ft/in", "Us");
        private static readonly UnitSystemInfo _japanese = new UnitSystemInfo(new[] { "JP" }, "Japanese", "m/s, yds/ft", "Japanese");
        private static readonly UnitSystemInfo _korean = new UnitSystemInfo(new[] { "KR" }, "Korean", "mph, yds/ft", "Korean");

        /// <summary>
        /// Last resolved or assigned system; the getter recomputes it on each read.
        /// </summary>
        private UnitSystemInfo _current;

        #endregion

        /// <summary>
        /// Feet is never chosen by this class but can be set from outside, and the distance
        /// conversions handle it.
        /// </summary>
        public DistanceUnit CurrentDistanceUnit { get; set; } = DistanceUnit.Meter;

        #region Constructors

        public UnitSystemInfoService(ISettingsService settingsService, IQuavitoEventService eventService, ISystemInfoService systemInfoService)
        {
            _settingsService = settingsService;
            _eventService = eventService;
            _systemInfoService = systemInfoService;

            UpdateFormattingInfo(Current);
        }

        #endregion

        #region Public Properties

        public UnitSystemInfo Metric => _metric;
        public UnitSystemInfo EuropeanKilometer => _europeanKilometer;
        public UnitSystemInfo European => _european;
        public UnitSystemInfo Us => _us;
        public UnitSystemInfo Japanese => _japanese;
        public UnitSystemInfo Korean => _korean;

        /// <summary>
        /// A new array is built on each read, and the order matters: FirstOrDefault returns the
        /// first system whose code list contains the code.
        /// </summary>
        public UnitSystemInfo[] Supported => new[] { _metric, _europeanKilometer, _european, _us, _japanese, _korean };

        public UnitSystemInfo Current
        {
            get
            {
                // A stored code wins. If it matches no system, _current becomes null and the
                // locale fallback runs; with no stored code, the previous _current is kept if set.
                if (_settingsService.UnitSystemInfoCode != null)
                {
                    _current = Supported.FirstOrDefault(i => i.Code.Contains(_settingsService.UnitSystemInfoCode));
                }

                if (_current == null)
                {
                    // The locale code is upper-cased to match the code lists, so "gb" finds Us.
                    _current = Supported.FirstOrDefault(i => i.Code.Contains(_systemInfoService.LocaleCountryCode?.ToUpper()));

                    // Default
                    if (_current == null)
                    {
                        _current = _european;
                    }
                }

                return _current;
            }
            set
            {
                var oldCurrent = _current;
                _current = value ?? throw new ArgumentNullException(nameof(value));
                // Only the first code is stored, so choosing Us saves "US".
                _settingsService.UnitSystemInfoCode = value.Code.First();
                UpdateFormattingInfo(value);
                // oldCurrent is the cached field, so it holds the system from the last read or
                // assignment.
                _eventService.GetEvent<UnitsChangedEvent>().Publish(new UnitsChangedEventArgs(oldCurrent, _current));
            }
        }

        private void UpdateFormattingInfo(UnitSystemInfo newInfo)
        {
            if (newInfo == null)
            {
                return;
            }

            // Code arrays are compared by reference, so only the static instances above match. Any
            // other instance leaves formatting and CurrentDistanceUnit unchanged.
            if (newInfo.Code == Metric.Code)
            {
                Formatting.Current = Formatting.Metric;
                Api.Measures.Golf.Range.Formatting.Current = Api.Measures.Golf.Range.Formatting.Metric;

                CurrentDistanceUnit = DistanceUnit.Meter;
            }
            else if (newInfo.Code == EuropeanKilometer.Code)
            {
                Formatting.Current = Formatting.EuropeanKilometer;
                Api.Measures.Golf.Range.Formatting.Current = Api.Measures.Golf.Range.Formatting.EuropeanKilometer;

                CurrentDistanceUnit = DistanceUnit.Meter;
            }
            else if (newInfo.Code == Us.Code)
            {
                Formatting.Current = Formatting.Us;
                Api.Measures.Golf.Range.Formatting.Current = Api.Measures.Golf.Range.Formatting.Us;

                // Us, Japanese and Korean measure distance in yards; the other three use meters.
                CurrentDistanceUnit = DistanceUnit.Yards;
            }
            else if (newInfo.Code == European.Code)
            {
                Formatting.Current = Formatting.European;
                Api.Measures.Golf.Range.Formatting.Current = Api.Measures.Golf.Range.Formatting.European;

                CurrentDistanceUnit = DistanceUnit.Meter;
            }
            else if (newInfo.Code == Japanese.Code)
            {
                Formatting.Current = Formatting.Japanese;
                Api.Measures.Golf.Range.Formatting.Current = Api.Measures.Golf.Range.Formatting.Japanese;

                CurrentDistanceUnit = DistanceUnit.Yards;
            }
            else if (newInfo.Code == Korean.Code)
            {
                Formatting.Current = Formatting.Korean;
                Api.Measures.Golf.Range.Formatting.Current = Api.Measures.Golf.Range.Formatting.Korean;

                CurrentDistanceUnit = DistanceUnit.Yards;
            }
        }

        public double ConvertCurrentUnitToMeter(double value)
        {
            // The factor is meters per one current unit, so 100 yards × 0.9144 = 91.44 m. An
            // unlisted unit leaves the factor at 0 and returns 0.
            double meters = 0;

            switch (CurrentDistanceUnit)
            {
                case DistanceUnit.Feet:
                    meters = Measure<Units.Length, Units.Feet>.One.To<Units.Meters>().Value;
                    break;
                case DistanceUnit.Meter:
                    meters = Measure<Units.Length, Units.Meters>.One.Value;
                    break;
                case DistanceUnit.Yards:
                    meters = Measure<Units.Length, Units.Yards>.One.To<Units.Meters>().Value;
                    break;
            }

            return value * meters;
        }

        public double ConvertMetersToCurrentUnit(double value)
        {
            // Inverse factor, in current units per meter: 91.44 m × about 1.0936 gives about 100
            // yd. An unlisted unit returns 0.
            double multiplier = 0;

            switch (CurrentDistanceUnit)
            {
                case DistanceUnit.Feet:
                    multiplier = Measure<Units.Length, Units.Meters>.One.To<Units.Feet>().Value;
                    break;
                case DistanceUnit.Meter:
                    multiplier = Measure<Units.Length, Units.Meters>.One.Value;
                    break;
                case DistanceUnit.Yards:
                    multiplier = Measure<Units.Length, Units.Meters>.One.To<Units.Yards>().Value;
                    break;
            }

            return value * multiplier;
        }

        /// <summary>
        /// Converts a speed given in currentUnit to meters per second, so 100 mph × 0.44704 =
        /// 44.704 m/s. An unlisted unit yields 0.
        /// </summary>
        public double Convert(SpeedUnit currentUnit, double value)
        {
            double factor = 0;

            switch (currentUnit)
            {
                case SpeedUnit.mph:
                    factor = Measure<Units.Speed, Units.MilesPerHour>.One.To<Units.MetersPerSecond>().Value;
                    break;
                case SpeedUnit.ms:
                    factor = Measure<Units.Speed, Units.MetersPerSecond>.One.Value;
                    break;
                case SpeedUnit.kmph:
                    factor = Measure<Units.Speed, Units.KilometersPerHour>.One.To<Units.MetersPerSecond>().Value;
                    break;
            }

            return value * factor;
        }
        #endregion
    }
}
