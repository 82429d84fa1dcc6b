using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Synoro.Security
{
    /// <summary>
    /// Makes the password of a request to the licensing service from the product's key and the
    /// request time, so that the service, which knows the key, can tell the request is genuine.
    /// </summary>
    public class BaseEncryption
    {
        /// <summary>
        /// Encrypts the time (as yyyy-MM-ddTHH:mm:ss, the form the request's date takes) with AES
        /// under the SHA-256 hash of the key; the result is the random IV followed by the cipher
        /// text, in hex, so it can stand in a query string as it is.
        /// </summary>
        public string Encrypt(string key, DateTime time)
        {
            using (var sha = SHA256.Create())
            using (var aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    return ToHex(aes.IV) + ToHex(cipher);
                }
            }
        }

        private static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
