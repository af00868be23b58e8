/*
 * Event data that carries a tracker event id and a measurement as a string, stored exactly as
 * given.
 */
using SyvaTro.Api.Data.Golf;

namespace SyvaTro.Api.Devices
{
    public class MeasurementEventArgs : TrackerEventArgs
    {
        private readonly string _measurement;

        public MeasurementEventArgs(string id, string measurement)
            : base(id)
        {
            _measurement = measurement;
        }

        public string Measurement
        {
            get { return _measurement; }
        }
    }
}
