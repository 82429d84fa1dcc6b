using System.IO;
using System.Security.Cryptography;

namespace Synoro.Security
{
    /// <summary>
    /// Key handling for encrypted data transfer.
    /// </summary>
    public static class GenericCrypt
    {
        /// <summary>
        /// Makes a new RSA key pair of keySize bits and writes the public key to one file and the
        /// whole pair to the other, each as the name line followed by the key in .NET's XML form.
        /// </summary>
        public static void GenerateRSAKeyPair(int keySize, string publicKeyFile, string privateKeyFile, string name)
        {
            using (var rsa = new RSACryptoServiceProvider(keySize))
            {
                rsa.PersistKeyInCsp = false;
                File.WriteAllText(publicKeyFile, name + "\n" + rsa.ToXmlString(false));
                File.WriteAllText(privateKeyFile, name + "\n" + rsa.ToXmlString(true));
            }
        }
    }
}
