/*
 * Client link to a peer identified by a PinModel, exposing connecting and connected flags with
 * matching change events, an Error event and a settable reason for the last failed connection;
 * Disconnect takes an optional timeout flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.Pin;

namespace SyvaTro.DrivingRangeApp.Services
{
    public interface IPinClientService
    {
        event EventHandler<bool> ConnectionChanged;
        event EventHandler<bool> ConnectingChanged;
        event EventHandler Error;
        bool IsConnecting { get; }
        bool IsConnected { get; }
        ConnectFailReason LastConnectFailReason { get; set; }
        Task Connect(PinModel pin, CancellationToken cancellationToken = default);
        Task Disconnect(bool timeout = false);
    }
}
