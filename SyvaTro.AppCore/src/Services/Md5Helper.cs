/*
 * Hashes a stream or a UTF-8 string with MD5 and passes the hex text of the hash through
 * ToSanitizedKey.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SyvaTro.AppCore.Extensions;

namespace SyvaTro.AppCore.Services
{
    internal class Md5Helper
    {
        public static string Md5(Stream stream)
        {
            using (var csp = new MD5CryptoServiceProvider())
            {
                var byteHash = csp.ComputeHash(stream);
                // BitConverter.ToString gives uppercase hex pairs joined by hyphens, such as
                // "0A-1B-...". For an MD5 hash that is 16 pairs.
                return BitConverter.ToString(byteHash).ToSanitizedKey();
            }
        }

        public static string Md5(string input)
        {
            using (var csp = new MD5CryptoServiceProvider())
            {
                var byteHash = csp.ComputeHash(Encoding.UTF8.GetBytes(input));
                return BitConverter.ToString(byteHash).ToSanitizedKey();
            }
        }
    }
}
