/*
 * Hashes strings with SHA-256 over their UTF-16 bytes. Hash returns the digest as 64 lowercase hex
 * characters, and BytesHash builds a fixed 16-byte array from that hex text.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LicenceTool.Helper
{
    public class Hasher
    {
        public static string Hash(string value)
        {
            return GetHash(value);
        }

        public static byte[] BytesHash(string value)
        {
            return GetBytesHash(value);
        }

        private static string GetHash(string value)
        {
            var bytes = Encoding.Unicode.GetBytes(value);
            var sha = new SHA256Managed();
            var bhash = sha.ComputeHash(bytes);
            return bhash.Aggregate(string.Empty, (current, x) => current + $"{x:x2}");
        }

        private static byte[] GetBytesHash(string value)
        {
            // The bytes come from the hex text, not the raw digest. Each UTF-16 character gives
            // its code and then a zero byte, so the result is the first eight hex characters
            // interleaved with zeros; for example, text starting "3f" gives 0x33, 0x00, 0x66,
            // 0x00.
            var hash = Encoding.Unicode.GetBytes(GetHash(value));
            const int length = 16;
            var bytes = new byte[length];
            for (var i = 0; i < length; i++)
            {
                bytes[i] = hash[i];
            }
            return bytes;
        }
    }
}
