/*
 * Serves asset models for demo mode from local files instead of the network. The model list comes
 * from the demo service's ApiData. A download finds a model by type, maps its "asset:" URL to a
 * path under the current demo asset folder, and opens that file through the injected file system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Assets;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoAssetApi : IAssetApi
    {
        private readonly IDemoService _demoService;
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;

        public DemoAssetApi(IDemoService demoService, IFileSystem fileSystem, ILogger logger)
        {
            _demoService = demoService;
            _fileSystem = fileSystem;
            _logger = logger;
        }

        /// <inheritdoc />
        public Task<List<AssetModel>> GetAssetModelsAsync(
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            return Task.FromResult(_demoService.ApiData.AssetModels);
        }

        public Task<(Stream stream, string siteId)> DownloadImageAsync( 
            string type, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<(Stream stream, string siteId)> DownloadModelAsync(
            string type,  
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            // Exact, case-sensitive match on Type; if types repeat, the first model in the list
            // wins.
            var model = _demoService.ApiData.AssetModels.FirstOrDefault(m => m.Type == type);
            
            if (model == null)
            {
                // An unknown type gives a default tuple, with a null stream and a null site id,
                // instead of an exception.
                return Task.FromResult<(Stream Stream, string CorrelationId)>(default);
            }

            // For example, "asset:models/ball.glb" with asset path "/demo" becomes
            // "/demo/models/ball.glb"; every "asset:" occurrence in the URL is replaced.
            var filePath = model.DownloadUrl.OriginalString.Replace("asset:", _demoService.CurrentDemoAssetPath+"/");
            
            if (_fileSystem.File.Exists(filePath))
            {
                // The caller owns the opened stream and must dispose it; the second value is the
                // demo site's id.
                return Task.FromResult<(Stream Stream, string CorrelationId)>(
                    (_fileSystem.File.OpenRead(filePath), _demoService.ApiData.SiteInfo.Id)
                    );
            }
            
            _logger.LogCritical($"File not found ({filePath}) for model type: {type}");
            System.Diagnostics.Debugger.Break();
            
            // A missing file ends the same way as an unknown type, with a null stream the caller
            // must check.
            return Task.FromResult<(Stream Stream, string CorrelationId)>(default);
        }

        public void Dispose()
        {
        }
    }
}
