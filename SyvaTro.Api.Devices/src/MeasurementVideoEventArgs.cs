/*
 * Event data that carries a tracker event id and a video location as a plain string, with no
 * parsing.
 */
using System;

namespace SyvaTro.Api.Devices
{
    public class MeasurementVideoEventArgs : TrackerEventArgs
    {
        private readonly string _uri;

        public MeasurementVideoEventArgs(string id, string uri)
            : base(id)
        {
            _uri = uri;
        }

        public string Uri
        {
            get { return _uri; }
        }
    }
}
