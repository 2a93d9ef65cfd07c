using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Activation
{
    /// <summary>
    /// Symmetric cipher of the licence file, the licence request, the records file and
    /// StringEncryptor: AES in CBC mode with a 256-bit key hashed from the given key bytes. The
    /// random IV leads the cipher text. A wrong key or damaged data throws or gives garbage.
    /// </summary>
    internal static class i
    {
        private const int IvLength = 16;

        internal static byte[] hn(byte[] data, byte[] key)
        {
            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    stream.Write(cipher, 0, cipher.Length);
                    return stream.ToArray();
                }
            }
        }

        internal static byte[] ho(byte[] data, byte[] key)
        {
            if (data.Length < IvLength)
            {
                throw new CryptographicException();
            }
            using (Aes aes = CreateAes(key))
            {
                byte[] iv = new byte[IvLength];
                Array.Copy(data, iv, IvLength);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, IvLength, data.Length - IvLength);
                }
            }
        }

        internal static string hn(string text, byte[] key)
        {
            return Convert.ToBase64String(hn(Encoding.UTF8.GetBytes(text), key));
        }

        internal static string ho(string text, byte[] key)
        {
            return Encoding.UTF8.GetString(ho(Convert.FromBase64String(text), key));
        }

        private static Aes CreateAes(byte[] key)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(key);
            }
            return aes;
        }
    }
}
