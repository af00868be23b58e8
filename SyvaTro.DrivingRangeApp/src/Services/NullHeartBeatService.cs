/*
 * Implements IHeartBeatService with a HeartBeat event that this class never raises.
 */
using System;
using Microsoft.AspNetCore.SignalR.Client;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class NullHeartBeatService : IHeartBeatService
    {
        public event EventHandler<HeartBeatEventArgs> HeartBeat;
    }
}
