/*
 * Base client contract built on ILoginApi: it exposes the base Uri, an InitializeAsync call, and
 * GetApiInfoAsync, which takes a site Uri and returns ApiInfo.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IBaseClient : ILoginApi
    {
        Uri BaseUrl { get; }
        Task InitializeAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        Task<ApiInfo> GetApiInfoAsync(
            Uri siteUrl,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
    }
}
