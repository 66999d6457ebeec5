/*
 * Hashes a string with SHA-256 after encoding it as UTF-8, and returns the 32-byte digest as a
 * 64-character lowercase hexadecimal string.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;


namespace SchoolSafety.Models
{
    public static class Sha256Hash
    {
        
        public static string Sha256(string ascii)
        {
            using (SHA256 x = System.Security.Cryptography.SHA256.Create())
            {
                byte[] byteArray = Encoding.UTF8.GetBytes(ascii);
                byte[] data = x.ComputeHash(byteArray);
                var sBuilder = new StringBuilder();
                foreach (Byte item in data)
                {
                    // x2 pads each byte to two digits, so 0x0A becomes "0a", not "a".
                    sBuilder.Append(item.ToString("x2"));
                }
                return sBuilder.ToString();
            }            
        }
    }
    
}
