/*
 * Turns a path string into a stream according to its form. The order is: res: prefix, data URL,
 * absolute URI by scheme, existing file path, and otherwise compiled resource. Platform code
 * supplies compiled-resource, file and disk-cache access through the abstract members. Data URLs
 * and assembly-embedded resources are decoded here. Each branch returns a DataResolverResult that
 * wraps the stream and, where known, its path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Models.DataResolvers;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.AppCore.Services
{
    public abstract class QuavitoDataResolverServiceBase : IQuavitoDataResolverService
    {
        protected abstract Microsoft.Extensions.Logging.ILogger Logger { get; set; }

        /// <summary>
        /// Matches "data:image/png;base64,AAAA" as mime image/png, encoding base64 and data AAAA.
        /// The mime may hold only word characters and slashes.
        /// </summary>
        private static readonly Regex DataUrlWithEncodingRegex = new Regex(@"data:(?<mime>[\w/]+);(?<encoding>\w+),(?<data>.*)");
        /// <summary>
        /// Used when the first pattern fails, for example with no encoding or a "+" in the mime.
        /// "data:image/svg+xml,&lt;svg/&gt;" gives mime image/svg+xml and data &lt;svg/&gt;.
        /// </summary>
        private static readonly Regex DataUrlFallbackRegex = new Regex(@"data:(?<mime>.+?),(?<data>.+)");

        /// <summary>
        /// Gets image data. Expects a URL
        /// </summary>
        /// <param name="path"></param>
        /// <param name="configuration">Configuration</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>Data Stream</returns>
        public Task<DataResolverResult> GetData(string path, DataResolverConfiguration configuration = null, CancellationToken token = default(CancellationToken))
        {
            // A blank path yields a null task rather than a task with a null result.
            if (string.IsNullOrWhiteSpace(path))
                return null;

            if (path.StartsWith("res:", StringComparison.OrdinalIgnoreCase))
            {
                // Takes the text after the prefix: "res:logo.png" splits into "" and "logo.png",
                // and index 1 is kept.
                var resource = path.Split(new[] { "res:" }, StringSplitOptions.None)[1];
                return FromCompiledResource(resource, token);
            }

            var isDataUrl = path.IsDataUrl();
            // A "data:" URL carries its own encoding; a path that IsDataUrl accepts without that
            // prefix is raw markup ("<svg ..."), not base64.
            if (isDataUrl)
                return FromDataUrl(path, false, token);
            if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
                switch (uri.Scheme)
                {
                    case "file":
                        return FromFile(uri.LocalPath, token);
                    case "resource":
                        return FromEmbeddedResource(path, token);
                    case "app":
                        return FromCompiledResource(uri.LocalPath, token);
                    default:
                        throw new InvalidOperationException("Don't know how to handle scheme: " + uri.Scheme); // Can't handle these, so just throw an exception
                }

            // A bare name with no directory part skips the disk check and goes straight to
            // compiled resources.
            if (!string.IsNullOrWhiteSpace(Path.GetDirectoryName(path)) && File.Exists(path))
                return FromFile(path, token);

            return FromCompiledResource(path, token);
        }

        protected abstract Task<DataResolverResult> FromCompiledResource(string resourceName, CancellationToken token);
        protected abstract IDiskCache CreateDiskCache(DataResolverConfiguration configuration);
        protected abstract Task<DataResolverResult> FromFile(string identifier, CancellationToken token);

        protected Task<DataResolverResult> FromDataUrl(string identifier, bool isBase64Encoded, CancellationToken token)
        {
            // Without a "data:" prefix the whole identifier is the payload. GetData passes false
            // here, so such markup is stored as raw UTF-8.
            if (!identifier.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                return isBase64Encoded ? GetBase64Stream(identifier, null) : GetRAWStream(identifier, null);
            }
            // Encoding starts as base64 because the fallback pattern captures none. A fallback
            // match is therefore decoded as base64 unless its data begins with "<".
            string mime = String.Empty, data = String.Empty, encoding = "base64";
            var match = DataUrlWithEncodingRegex.Match(identifier);
            bool isValid = default(bool);
            if (match.Success)
            {
                mime = match.Groups["mime"].Value;
                encoding = match.Groups["encoding"].Value;
                data = match.Groups["data"].Value;
                isValid = true;
            }
            else
            {
                match = DataUrlFallbackRegex.Match(identifier);
                if (match.Success)
                {
                    mime = match.Groups["mime"].Value;
                    data = match.Groups["data"].Value;
                    isValid = true;
                }
            }

            // Only image/ and text/ mime types pass. An unmatched string or any other type throws
            // NotImplementedException.
            if (!isValid || !mime.StartsWith("image/", StringComparison.OrdinalIgnoreCase) && !mime.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
                throw new NotImplementedException("Data type not supported");
            
            // Data that starts with "<" stays raw even when labelled base64, since "<" is not a
            // base64 character.
            return !encoding.Equals("base64", StringComparison.OrdinalIgnoreCase) || data.StartsWith("<", StringComparison.OrdinalIgnoreCase)
                ? GetRAWStream(data, identifier)
                : GetBase64Stream(data, identifier);
        }
        
        private Task<DataResolverResult> GetBase64Stream(string data, string identifier)
        {
            // Convert.FromBase64String throws FormatException on malformed input.
            var stream = new MemoryStream(System.Convert.FromBase64String(data));
            var result = new DataResolverResult(stream, LoadingResult.EmbeddedResource);
            result.SetPath(identifier);
            return Task.FromResult(result);
        }

        private Task<DataResolverResult> GetRAWStream(string data, string identifier)
        {
            // Raw text is stored as its UTF-8 bytes.
            var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data));
            var result = new DataResolverResult(stream, LoadingResult.EmbeddedResource);
            result.SetPath(identifier);
            return Task.FromResult(result);
        }

        protected Task<DataResolverResult> FromEmbeddedResource(string resourceUri, CancellationToken token)
        {
            // Make sure there is resource:// prefix, otherwise the uri will be misparsed, without host and pathabsolute
            if (!resourceUri.StartsWith("resource://", StringComparison.OrdinalIgnoreCase))
                resourceUri = "resource://" + resourceUri;

            var uri = new Uri(resourceUri);
            System.Reflection.Assembly assembly = null;
            var parts = uri.OriginalString.Substring(11).Split('?');
            var resourceIdentifier = parts.First();

            if (parts.Count() > 1)
            {
                // Expects the query in the form "?assembly=<name>": its first 10 characters are
                // dropped, so "?assembly=My.Lib" yields "My.Lib" after unescaping.
                var assemblyQualifiedName = Uri.UnescapeDataString(uri.Query.Substring(10));
                var assName = new System.Reflection.AssemblyName(assemblyQualifiedName);
                assembly = System.Reflection.Assembly.Load(assName);
            }
            if (assembly is null) // can be null if assemblyname is excluded
                assembly = (System.Reflection.Assembly)System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(System.Reflection.Assembly))
                    .GetDeclaredMethod("GetCallingAssembly").Invoke(null, new object[] { });

            // GetManifestResourceStream returns null when no resource has that name, and that null
            // is passed on inside the result.
            var stream = assembly.GetManifestResourceStream(resourceIdentifier);

            var result = new DataResolverResult(stream, LoadingResult.EmbeddedResource);
            result.SetPath(resourceUri);
            result.SetFilePath(resourceUri);
            return Task.FromResult(result);
        }
    }
}
