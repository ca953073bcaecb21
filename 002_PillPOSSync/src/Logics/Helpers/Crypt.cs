/*
 * Converts strings to and from Base64 text with AES. Both methods build the cipher from the same
 * hard-coded key bytes and the same IV, so only text made by EncryptString decrypts back
 * correctly.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    internal class Crypt
    {
        public static string EncryptString(string plainText)
        {
            var iv = new byte[16];
            byte[] encrypted;

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes("AES_KEY_16_BYTES");
                aes.IV = iv;

                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (var streamWriter = new StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(plainText);
                        }

                        // Read only after the writer's using block ends. Disposing the writer
                        // closes the crypto stream, which writes the final padded block, and
                        // MemoryStream.ToArray still works on a closed stream.
                        encrypted = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(encrypted);
        }

        public static string DecryptString(string cipherText)
        {
            var iv = new byte[16];
            // Text that is not Base64 throws FormatException here; a wrong key or damaged data
            // fails later, inside the crypto stream while ReadToEnd runs.
            var buffer = Convert.FromBase64String(cipherText);

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes("AES_KEY_16_BYTES");
                aes.IV = iv;

                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (var memoryStream = new MemoryStream(buffer))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
