/*
 * Turns strings into Base64 AES ciphertext and back. Both directions use one key and IV built from
 * the two constants. Only text encrypted with that same key, IV and .NET's default CBC mode with
 * PKCS7 padding will decrypt. Both methods catch every exception and return an empty string, so
 * callers cannot tell a failure from an empty result.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Daldemex.JALVIREL.App.Services
{
    public class AESEncryptDecrypt : IAESEncryptDecrypt
    {
        /// <summary>
        /// Key and IV are the UTF-8 bytes of these constants. Any change must keep the key at a
        /// valid AES size (16, 24 or 32 bytes) and the IV at exactly 16 bytes, or setting them
        /// throws and both methods return empty. It also leaves earlier ciphertext undecryptable.
        /// </summary>
        private const string _key = "AES_KEY_16_CHARS";
        private const string _iv = "AES_IV__16_CHARS";

        public string Decrypt(string elem)
        {
            try
            {
                // Input that is not Base64 throws FormatException here and ends as an empty
                // result.
                byte[] encryptedBytes = Convert.FromBase64String(elem);
                var result = string.Empty;
                using (Aes aes = Aes.Create())
                {
                    byte[] key = Encoding.UTF8.GetBytes(_key);
                    byte[] iv = Encoding.UTF8.GetBytes(_iv);
                    aes.Key = key;
                    aes.IV = iv;
                    ICryptoTransform decryptor = aes.CreateDecryptor(key, iv);
                    using (MemoryStream memoryStream = new MemoryStream(encryptedBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader(cryptoStream))
                            {
                                result = streamReader.ReadToEnd();
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public string Encrypt(string elem)
        {
            try
            {
                byte[] encryptedBytes = new byte[0];
                using (Aes aes = Aes.Create())
                {
                    byte[] key = Encoding.UTF8.GetBytes(_key);
                    byte[] iv = Encoding.UTF8.GetBytes(_iv);
                    aes.Key = key;
                    aes.IV = iv;
                    ICryptoTransform encryptor = aes.CreateEncryptor(key, iv);
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                            {
                                streamWriter.Write(elem);
                            }
                            // This runs only after the writer's using block has closed the
                            // CryptoStream, because that close writes the final padded block.
                            // Copying the bytes earlier would miss it.
                            encryptedBytes = memoryStream.ToArray();
                        }
                    }
                }
                return Convert.ToBase64String(encryptedBytes);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
