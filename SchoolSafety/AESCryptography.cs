using System;
using System.Security.Cryptography;
using System.Text;

namespace SchoolSafety
{
    /// <summary>
    /// Encrypts every value the app posts to the web service: AES-256-CBC with PKCS7 padding under
    /// the app's own key and IV, which the service holds too, written out as Base64.
    /// </summary>
    public static class AESCryptography
    {
        static readonly byte[] Key = Convert.FromBase64String("cBv3QzhmYcaVKIjQ2hGZ4Mouvv//spA+lald6vbXQjA=");
        static readonly byte[] IV = Convert.FromBase64String("04nhhgWI7dfei17HRB8E+Q==");

        /// <summary>
        /// Null or empty text gives "", which the service reads as an absent value.
        /// </summary>
        public static string EncryptAES(string plain)
        {
            if (string.IsNullOrEmpty(plain))
                return "";
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
