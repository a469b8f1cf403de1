/*
 * Turns a file's bytes, or a string's UTF-8 bytes, into an MD5 digest and renders it as lowercase
 * hex through ToHex. Each call creates and disposes its own MD5 instance, so calls share no state.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// MD5 摘要，结果为小写十六进制
    /// </summary>
    public static class DTHasher
    {
        /// <summary>
        /// 文件内容的 MD5
        /// </summary>
        public static string GetMD5Hash(string filePath)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(filePath))
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        /// <summary>
        /// 字符串（UTF-8）的 MD5
        /// </summary>
        public static string MD5Encrypt(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// 32 gives the whole hex digest, 16 its middle sixteen characters
        /// </summary>
        public static string MD5Encrypt(string text, int length)
        {
            string hash = MD5Encrypt(text);
            // MD5 gives 16 bytes, so the hex is 32 characters long; length 16 takes characters 8
            // through 23, and any other length returns all 32.
            return length == 16 ? hash.Substring(8, 16) : hash;
        }

        private static string ToHex(byte[] hash)
        {
            var sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                // "x2" pads each byte to two digits, so 0x0A becomes "0a".
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
