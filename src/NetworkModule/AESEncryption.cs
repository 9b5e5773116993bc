using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NetworkModule
{
    /// <summary>
    /// AES-256 with the account's 32-character key: CBC, PKCS7, a random IV written before the cipher text,
    /// all of it in Base64 (the server decrypts the same way).
    /// </summary>
    public class AESEncryption
    {
        public static string encryptStringByKey(string plainText, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.GenerateIV();

                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }
}
