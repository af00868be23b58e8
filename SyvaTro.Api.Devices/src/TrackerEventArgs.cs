/*
 * Base for tracker event data; every subclass must supply the event id, fixed at construction.
 */
using System;

namespace SyvaTro.Api.Devices
{
    public abstract class TrackerEventArgs : EventArgs
    {
        public string Id { get; }
        protected TrackerEventArgs(string id)
        {
            Id = id;
        }
    }
}
