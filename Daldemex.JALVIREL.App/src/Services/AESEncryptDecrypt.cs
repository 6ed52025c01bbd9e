using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Daldemex.JALVIREL.App.Services
{
    public class AESEncryptDecrypt : IAESEncryptDecrypt
    {
        private const string _key = "AES_KEY_16_CHARS";
        private const string _iv = "AES_IV__16_CHARS";

        public string Decrypt(string elem)
        {
            try
            {
                byte[] arr = Convert.FromBase64String(elem);
                var result = string.Empty;
                using (Aes aes = Aes.Create())
                {
                    byte[] key = Encoding.UTF8.GetBytes(_key);
                    byte[] iv = Encoding.UTF8.GetBytes(_iv);
                    aes.Key = key;
                    aes.IV = iv;
                    ICryptoTransform decryptor = aes.CreateDecryptor(key, iv);
                    using (MemoryStream memoryStream = new MemoryStream(arr))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader((Stream)cryptoStream))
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
                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter streamWriter = new StreamWriter((Stream)cryptoStream))
                            {
                                streamWriter.Write(elem);
                            }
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
