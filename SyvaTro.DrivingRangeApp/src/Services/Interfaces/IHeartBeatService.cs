/*
 * Raises HeartBeat with HeartBeatEventArgs for subscribers.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IHeartBeatService
    {
        event EventHandler<HeartBeatEventArgs> HeartBeat;
    }
}
