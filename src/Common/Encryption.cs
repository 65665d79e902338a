using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelleFen.Common
{
    /// <summary>
    /// AES-256 in CBC mode with a key taken from the SHA-256 of the key text. The result is
    /// Base64 of the random IV followed by the cipher text.
    /// </summary>
    public class Encryption
    {
        public static string encryptData(string text, string key)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text);
                        cs.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
    }
}
