using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ObreLia
{
    /// <summary>
    /// エンコード/デコード用クラスです
    /// </summary>
    public class Encode
    {
        /// <summary>
        /// URLエンコードした文字列を返します
        /// </summary>
        /// <param name="value">ハンドルしたい文字列</param>
        /// <returns>URLエンコードした文字列</returns>      
        public string UrlEncode(string value)
        {
            StringBuilder result = new StringBuilder(value.Length * 3);

            // Works on UTF-8 bytes, so a non-ASCII character becomes several escapes, for example
            // "é" becomes "%C3%A9".
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char ch = (char)b;
                // Only the RFC 3986 unreserved set is kept; a space becomes "%20", not "+".
                if (ch < 128 && @"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.~".IndexOf(ch) > -1)
                {
                    result.Append(ch);
                }
                else
                {
                    result.Append("%" + String.Format("{0:X2}", (int)ch));
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// URLデコードした文字列を返します
        /// </summary>
        /// <param name="m">ハンドルしたい文字列(エンコード済み)</param>
        /// <returns>デコードした文字列</returns>
        public string Replace(Match m)
        {
            // Each capture of "code" is one byte, and the bytes of the match are read as UTF-8,
            // as UrlEncode writes them.
            byte[] bytes = new byte[m.Groups["code"].Captures.Count];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = System.Convert.ToByte(m.Groups["code"].Captures[i].Value, 16);
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
