/*
 * Client contract that exposes ApiInfo, an Initialized event and an ICloudActivityApi2 activity
 * API.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICloudActivityClient : IBaseClient, ILoginApi
    {
        event EventHandler Initialized;
        ApiInfo ApiInfo { get; }
        ICloudActivityApi2 ActivityApi { get; }
    }
}
