/*
 * Static helpers for whole-file reads and writes through FileStream with a 4096-byte buffer. Reads
 * open an existing file while letting others read it too. Writes create or truncate the file and
 * deny other access until the stream is disposed. The async helpers open streams in asynchronous
 * mode and dispose them when the operation completes.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.AppCore.Models.DataResolvers
{
    internal static class FileStore
    {
        // ➡ Members

        const int DefaultBufferSize = 4096;

        public static Stream GetInputStream(string path, bool asynchronous)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, DefaultBufferSize, asynchronous);
        }

        public static Stream GetOutputStream(string path, bool asynchronous)
        {
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, DefaultBufferSize, asynchronous);
        }

        // ➡ Methods

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public static async Task<byte[]> ReadBytesAsync(string path, CancellationToken token)
        {
            using (Stream fs = GetInputStream(path, true))
            {
                // The buffer is sized to the whole file, so the content is returned as one array.
                var buff = new byte[fs.Length];
                await fs.ReadAsync(buff, 0, (int)fs.Length, token).ConfigureAwait(false);
                return buff;
            }
        }

        public static async Task WriteBytesAsync(string path, byte[] data, CancellationToken token)
        {
            using (Stream fs = GetOutputStream(path, true))
            {
                await fs.WriteAsync(data, 0, data.Length, token).ConfigureAwait(false);
            }
        }
    }
}
