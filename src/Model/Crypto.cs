using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Connect.Driver.Model
{
    public static class Crypto
    {
        // Shared with the service, which decrypts the password.
        public const string Key = "eROD-Driver-Password-Key-2020-32";

        // AES-256-CBC with a random IV; the answer is base64 of the IV followed by the cipher text.
        public static string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                // The key string gives 32 UTF-8 bytes, which is a 256-bit AES key. A length other
                // than 16, 24 or 32 bytes throws here.
                aes.Key = Encoding.UTF8.GetBytes(Key);
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    // The 16-byte IV is written unencrypted ahead of the data, so the receiver can
                    // read it before decrypting.
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var stream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    // The output is read only after the CryptoStream is disposed, which writes the
                    // final padded block.
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }
    }
}
