/*
 * Small string helpers for message text: repeating the platform newline, and turning literal
 * backslash-r-backslash-n sequences into real line breaks.
 */
using System;

namespace ObreLia
{
    /// <summary>
    /// メッセージ用クラスです
    /// </summary>
    public class MessageTrace
    {
        /// <summary>
        /// 指定した行数分の改行文字列を返します
        /// </summary>
        /// <param name="line">改行したい行数</param>
        /// <returns>System.Environment.NewLine × 行数</returns>
        public string NewLine(int line)
        {
            string newLine = "";

            // A count of zero or less returns an empty string.
            for (int i = 0; i < line; i++)
            {
                newLine += Environment.NewLine;
            }

            return newLine;
        }

        /// <summary>
        /// 指定した文字列を改行して返します
        /// </summary>
        /// <param name="message">改行したい文字列</param>
        /// <returns>改行した文字列</returns>
        public string MessageNewLine(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return "情報がありません。" + "\r\n" + "N/A";
            }

            // The verbatim pattern matches the four characters \ r \ n and replaces them with a
            // real CR LF pair.
            return message.Replace(@"\r\n", "\r\n");
        }
    }
}
