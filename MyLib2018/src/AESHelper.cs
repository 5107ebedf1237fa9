using System;
using System.Security.Cryptography;
using System.Text;

namespace MyLib2018
{
    /// <summary>
    /// AES-128 (ECB, PKCS7) with the 16-character key as its UTF-8 bytes. The frames carry the
    /// raw cipher bytes; CIxOxCfg.GetSendBytes puts the 8-character prefix in front of them.
    /// </summary>
    public static class AESHelper
    {
        private static ICryptoTransform CreateTransform(string key, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                return encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
            }
        }

        public static byte[] AESEncrypt2(string text, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (ICryptoTransform t = CreateTransform(key, true))
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// Throws on data that is not cipher text of this key (length or padding), which
        /// ClientRecThread takes as a plain reply.
        /// </summary>
        public static string AESDecrypt2(byte[] data, string key)
        {
            using (ICryptoTransform t = CreateTransform(key, false))
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
