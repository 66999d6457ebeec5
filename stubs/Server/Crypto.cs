// Stand-in for the app's back-end web service: the AES key and IV it shares with the app's
// AESCryptography, and the sha256 hex of the app's Sha256Hash.
using System.Security.Cryptography;
using System.Text;

namespace SchoolSafety.Server;

public static class Crypto
{
    static readonly byte[] Key = Convert.FromBase64String("cBv3QzhmYcaVKIjQ2hGZ4Mouvv//spA+lald6vbXQjA=");
    static readonly byte[] IV = Convert.FromBase64String("04nhhgWI7dfei17HRB8E+Q==");

    /// <summary>
    /// The plain text of a value the app encrypted; empty stays empty.
    /// </summary>
    public static string Decrypt(string cipher)
    {
        if (string.IsNullOrEmpty(cipher))
            return "";
        using var aes = Aes.Create();
        using var decryptor = aes.CreateDecryptor(Key, IV);
        var bytes = Convert.FromBase64String(cipher);
        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
    }

    public static string Sha256(string text) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
}
