using System;
using System.Linq;
using System.Text;

namespace TalmeRen.Utilities
{
    public class EncryptionHelper
    {
        /// <summary>
        /// Its ASCII bytes form the 8-byte DES key that both Encrypt and Decrypt use. Changing it
        /// leaves earlier ciphertext undecryptable.
        /// </summary>
        static string key = "abcdefgh";

        /// <summary>
        /// Its ASCII bytes form the 8-byte IV that both directions use. DES requires exactly 8
        /// bytes, which these 8 ASCII characters give.
        /// </summary>
        static string iv = "12345678";

        /// <summary>
        /// DES加密
        /// </summary>
        public static string Encrypt(string original)
        {
            //声明加密对象，指定DES对象作为加密算法
            System.Security.Cryptography.DESCryptoServiceProvider provider = new System.Security.Cryptography.DESCryptoServiceProvider();
            // The provider keeps its default mode and padding (CBC, PKCS7). For example, a 5-byte
            // input pads to one 8-byte block and comes back as 16 uppercase hex characters.
            provider.Key = Encoding.ASCII.GetBytes(key);
            provider.IV = Encoding.ASCII.GetBytes(iv);
            //转化原数据为字节数组
            byte[] bytesIn = Encoding.ASCII.GetBytes(original);
            //进行处理
            byte[] outBuffer = provider.CreateEncryptor().TransformFinalBlock(bytesIn, 0, bytesIn.Length);
            //转换成十六机制字符 
            return BitConverter.ToString(outBuffer).Replace("-", string.Empty);
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="hexString">密文</param>
        public static string Decrypt(string hexString)
        {
            //生成加密对象
            System.Security.Cryptography.DESCryptoServiceProvider crypto = new System.Security.Cryptography.DESCryptoServiceProvider();
            // The key and IV must match the ones Encrypt used, or TransformFinalBlock fails on
            // padding or returns different text.
            crypto.Key = Encoding.ASCII.GetBytes(key);
            crypto.IV = Encoding.ASCII.GetBytes(iv);
            //计算长度
            byte[] data = new byte[hexString.Length / 2];
            // k is always 2*i and points at the high nibble of the current byte. Because Length/2
            // rounds down, an odd trailing character is ignored.
            int k = 0;
            System.Security.Cryptography.ICryptoTransform transform;
            for (int i = 0; i < hexString.Length / 2; i++)
            {
                //转换
                data[i] = byte.Parse(hexString[k].ToString() + hexString[k + 1].ToString(), System.Globalization.NumberStyles.HexNumber);
                //递增
                k += 2;
            }
            //生成变换对象
            transform = crypto.CreateDecryptor();
            // The decrypted bytes are read back as ASCII, which mirrors the encoding Encrypt
            // applied.
            return (Encoding.ASCII.GetString(transform.TransformFinalBlock(data, 0, data.Length)));
        }

        /// <summary>
        /// 获取md5加密串
        /// </summary>
        public static string Getmd5(string strContent)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Encoding.Default depends on the runtime, so a non-ASCII string can hash differently
            // on another platform.
            var bytes = Encoding.Default.GetBytes(strContent);
            var newBytes = md5.ComputeHash(bytes);
            var newString = "";
            foreach (byte b in newBytes)
            {
                // The format "x2" gives two lowercase hex digits per byte, so the 16-byte digest
                // becomes 32 characters.
                newString += b.ToString("x2");
            }
            return newString;
        }


        /// <summary>
        /// 普通字符串转为Unicode
        /// </summary>
        /// <param name="s">传入的字符串</param>
        /// <returns>转换成功后的字符串</returns>
        public static string StringToUnicode(string s)
        {
            char[] charbuffers = s.ToCharArray();
            byte[] buffer;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < charbuffers.Length; i++)
            {
                buffer = System.Text.Encoding.Unicode.GetBytes(charbuffers[i].ToString());
                sb.Append(String.Format("\\u{0:X2}{1:X2}", buffer[1], buffer[0]));
            }
            return sb.ToString().ToLower();
        }

        /// <summary>
        /// Unicode转为普通字符串
        /// </summary>
        /// <param name="srcText">传入的字符串</param>
        /// <returns>转换完成后的字符串</returns>
        public static string UnicodeToString(string srcText)
        {
            string dst = "";
            string src = srcText;
            // Each escape is six characters. A remainder shorter than six is dropped.
            int len = srcText.Length / 6;
            for (int i = 0; i <= len - 1; i++)
            {
                string str = "";
                str = src.Substring(0, 6).Substring(2);
                src = src.Substring(6);
                byte[] bytes = new byte[2];
                bytes[1] = byte.Parse(int.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                bytes[0] = byte.Parse(int.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                dst += Encoding.Unicode.GetString(bytes);
            }
            return dst;
        }

        /// <summary>
        /// 对字符串进行Base64编码
        /// </summary>
        /// <param name="encodeType">指定编码类型:utf-8 unicode gb2312 gbk</param>
        /// <param name="source">待编码的字符串</param>
        /// <returns>编码后的字符串</returns>
        public static string Base64Encode(Encoding encodeType, string source)
        {
            string encode = string.Empty;
            // GetBytes runs outside the try, so its exceptions reach the caller. Only a failure in
            // ToBase64String falls back to returning source.
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = source;
            }
            return encode;
        }


        /// <summary>
        /// 对字符串进行Base64解码
        /// </summary>
        /// <param name="encodeType">指定解码类型:utf-8 unicode gb2312 gbk</param>
        /// <param name="result">待解码的字符串</param>
        /// <returns>解码后的字符串</returns>
        public static string Base64Decode(Encoding encodeType, string result)
        {
            string decode = string.Empty;
            // Malformed Base64 throws from FromBase64String, which runs outside the try. Only a
            // failure in GetString returns the input unchanged.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {

                decode = encodeType.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }
    }
}
