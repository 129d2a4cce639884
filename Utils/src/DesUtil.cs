/*
 * Encrypts strings to Base64 text and back with DES, using either the fixed key and IV strings or
 * a caller-supplied pair. The one-argument overloads only forward the fixed pair. Text is UTF-8
 * encoded on both sides, so a string round-trips only when the same key and IV are used for both
 * calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    public static class DesUtil
    {
        private static readonly string DefaultKey = "KEY-HERE";
        private static readonly string DefaultIV = "IV--HERE";


        /// <summary>
        /// 用默认密钥加密字符串
        /// </summary>
        /// <param name="data">要加密的字符串</param>
        /// <returns>加密后再用Base64编码的字符串</returns>
        public static string DESEncrypt(string data)
        {
            return DESEncrypt(data, DefaultKey, DefaultIV);
        }
        /// <summary>
        /// 用默认密钥解密base64字符串
        /// </summary>        
        /// <param name="data">base64字符串</param>
        /// <returns>解密后的字符串</returns>
        public static string DESDecrypt(string data)
        {
            return DESDecrypt(data, DefaultKey, DefaultIV);
        }

        /// <summary>
        /// 用给定密钥加密字符串
        /// </summary>
        /// <param name="data">要加密的字符串</param>
        /// <param name="key">加密密钥，要求为8位</param>
        /// <returns>加密后再用Base64编码的字符串</returns>
        public static string DESEncrypt(string data, string key, string iv)
        {
            // Key and IV are taken as UTF-8 bytes and must come to exactly 8 bytes each, otherwise
            // creating the encryptor throws.
            byte[] bKey = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] bIV = System.Text.Encoding.UTF8.GetBytes(iv);
            var des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();

            CryptoStream cstream = new CryptoStream(ms, des.CreateEncryptor(bKey, bIV), CryptoStreamMode.Write);
            StreamWriter sw = new StreamWriter(cstream, System.Text.Encoding.UTF8);

            // A null string writes nothing, so it encrypts like an empty string.
            sw.Write(data);
            // The writer flush must come first so that all the text reaches the crypto stream.
            // FlushFinalBlock then pads and emits the last block; without it the output would be
            // cut short.
            sw.Flush();
            cstream.FlushFinalBlock();
            sw.Flush();

            // GetBuffer can return an array longer than the data, so only ms.Length bytes are
            // encoded.
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
        }
        /// <summary>
        /// 用给定密钥解密base64字符串
        /// </summary>        
        /// <param name="data">要解密的字符串</param>
        /// <param name="key">解密密钥，要求8位，和加密密钥相同</param>
        /// <returns>解密后的字符串</returns>
        public static string DESDecrypt(string data, string key, string iv)
        {
            byte[] bKey = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] bIV = System.Text.Encoding.UTF8.GetBytes(iv);
            byte[] buffer = null;
            try
            {
                buffer = Convert.FromBase64String(data);
            }
            catch
            {
                // Null or non-Base64 input returns null instead of throwing.
                return null;
            }

            var des = new DESCryptoServiceProvider();
            CryptoStream cstream = new CryptoStream(new MemoryStream(buffer), des.CreateDecryptor(bKey, bIV), CryptoStreamMode.Read);
            StreamReader reader = new StreamReader(cstream, System.Text.Encoding.UTF8);
            // A wrong key or damaged ciphertext usually surfaces here as a CryptographicException,
            // which propagates to the caller.
            return reader.ReadToEnd();
        }

    }
}
