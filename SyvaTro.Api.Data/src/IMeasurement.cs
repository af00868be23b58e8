/*
 * Identity, timestamp, kind and reduced-accuracy flags shared by the sport Measurement classes.
 */
namespace SyvaTro.Api.Data
{
    using System;

    public interface IMeasurement
    {
        Guid Id { get; set; }

        DateTimeOffset Time { get; set; }

        string Kind { get; set; }

        string[] ReducedAccuracy { get; set; }
    }
}
