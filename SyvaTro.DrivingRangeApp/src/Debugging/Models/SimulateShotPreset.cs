/*
 * Holds one simulated shot's launch values as a bindable MvvmCross view model. Every property
 * except Identifier and DynamicBayPosition raises change notification through SetProperty. Each
 * new preset gets a fresh Guid, and Clone builds a separate copy that keeps the same Identifier.
 */
using System;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    public class SimulateShotPreset : MvxViewModel
    {
        private string _title;
        private bool _selected;
        private double _ballSpeed;
        private double _launchAngle;
        private double _launchDirection;
        /// <summary>
        /// New presets start with these two spin values; the other numeric fields start at zero.
        /// </summary>
        private double _spinRate = 3700;
        private double _spinAxis = -1;
        private double _landingHeight;
        private bool _skipLiveTrajectory;

        public Guid Identifier { get; set; }

        public SimulateShotPreset()
        {
            Identifier = Guid.NewGuid();
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value); 
        }

        public double BallSpeed
        {
            get => _ballSpeed;
            set => SetProperty(ref _ballSpeed, value);
        }

        public double LaunchAngle
        {
            get => _launchAngle;
            set => SetProperty(ref _launchAngle, value);
        }

        public double LaunchDirection
        {
            get => _launchDirection;
            set => SetProperty(ref _launchDirection, value);
        }
        public double SpinRate
        {
            get => _spinRate;
            set => SetProperty(ref _spinRate, value);
        }
        public double SpinAxis
        {
            get => _spinAxis;
            set => SetProperty(ref _spinAxis, value);
        }

        public double LandingHeight
        {
            get => _landingHeight;
            set => SetProperty(ref _landingHeight, value);
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no change notification.
        /// </summary>
        public double[] DynamicBayPosition { get; set; }
        public bool SkipLiveTrajectory
        {
            get => _skipLiveTrajectory;
            set => SetProperty(ref _skipLiveTrajectory, value);
        }

        /// <summary>
        /// The copy takes the original's Identifier, title, ball speed, launch angles, spin values
        /// and SkipLiveTrajectory. Selected, LandingHeight and DynamicBayPosition are not carried
        /// over and keep their defaults.
        /// </summary>
        public SimulateShotPreset Clone()
        {
            return new SimulateShotPreset
            {
                Identifier = Identifier,
                Title = string.Copy(Title),
                BallSpeed = BallSpeed,
                LaunchAngle = LaunchAngle,
                LaunchDirection = LaunchDirection,
                SpinRate = SpinRate,
                SpinAxis = SpinAxis,
                SkipLiveTrajectory = SkipLiveTrajectory
            };
        }
    }
}
