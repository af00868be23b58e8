/*
 * Contract for listing asset models and downloading an image or a model selected by a type string.
 * Each download returns a tuple that pairs the Stream with a siteId string. Like the other API
 * contracts it extends IApiBase and IDisposable, and every method defaults apiVersion to "1.0".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Assets;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IAssetApi : IApiBase, IDisposable
    {
        Task<List<AssetModel>> GetAssetModelsAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");

        Task<(Stream stream, string siteId)> DownloadImageAsync(
            string type,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");

        Task<(Stream stream, string siteId)> DownloadModelAsync(
            string type,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
    }
}
