/*
 * Builds a deterministic id by hashing a fixed namespace id followed by the UTF-8 bytes of the
 * name, then writing the version and variant bits into the first 16 bytes of the hash. Equal name
 * and version inputs always give equal ids, and a null name throws from the encoder.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using SyvaTro.CorrelationGuid.Abstractions;

namespace SyvaTro.CorrelationGuid
{
    /// <summary>
    /// Name-based UUIDs (RFC 4122): version 3 hashes with MD5, version 5 with SHA-1, both in the
    /// URL namespace, so the same name always gives the same id.
    /// </summary>
    public class CorrelationGuidService : ICorrelationGuidService
    {
        private static readonly Guid _namespace = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");

        public Guid Create(string name, int version)
        {
            // Any other version throws before any hashing, so callers can only get ids of type 3
            // or 5.
            if (version != 3 && version != 5)
            {
                throw new ArgumentOutOfRangeException(nameof(version), version, "Only name-based versions 3 and 5 are supported.");
            }

            // Big-endian is the network byte order that the standard hashes. The default
            // little-endian layout of the first three fields would give different ids.
            byte[] namespaceBytes = _namespace.ToByteArray(bigEndian: true);
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            byte[] data = new byte[namespaceBytes.Length + nameBytes.Length];
            namespaceBytes.CopyTo(data, 0);
            nameBytes.CopyTo(data, namespaceBytes.Length);

            byte[] hash = version == 3 ? MD5.HashData(data) : SHA1.HashData(data);
            byte[] bytes = new byte[16];
            // MD5 yields exactly 16 bytes, while SHA-1 yields 20, of which the last 4 are dropped.
            Array.Copy(hash, bytes, 16);
            // Keeps the low nibble and puts the version in the high nibble, so for version 5 a
            // byte 0xA7 becomes 0x57.
            bytes[6] = (byte)((bytes[6] & 0x0F) | (version << 4));
            // Forces the top two bits to 10, the standard variant. For example, 0xF3 becomes 0xB3.
            bytes[8] = (byte)((bytes[8] & 0x3F) | 0x80);
            return new Guid(bytes, bigEndian: true);
        }
    }
}
