/*
 * Builds multi-line error text for display from an exception, followed by extra information or,
 * for a WebException, preceded by the HTTP status. Both public methods start from the same header
 * and let JoinErrorMessage append the message, type name and stack trace. A stack trace that
 * contains 場所 is first rebuilt so that each frame starts its own line.
 */
using System;
using System.Linq;
using System.Net;

namespace ObreLia
{
    /// <summary>
    /// エラー用クラスです
    /// </summary>
    public class ErrorTrace
    {
        /// <summary>
        /// エラー文字列をハンドルして、画面表示用のエラー文字列を返します
        /// </summary>
        /// <param name="e">発生したエラー</param>
        /// <param name="addInfo">追記情報</param>
        /// <returns>画面表示用のエラー文字列</returns>
        public string ExceptionTrace(Exception e, string addInfo)
        {
            // A null exception yields the literal text "null" instead of a header.
            if (e == null)
            {
                return "null";
            }

            string message = "【Error Description】" + "\r\n";

            JoinErrorMessage(e, ref message);

            if (!string.IsNullOrEmpty(addInfo))
            {
                message += "\r\n" + "--- AddInformation ---" + "\r\n";
                message += addInfo;
            }

            return message;
        }

        public string WebExceptionTrace(WebException e)
        {
            if (e == null)
            {
                return "null";
            }

            string message = "【Error Description】" + "\r\n";

            if(e.Response != null)
            {
                // Requires the response to be an HttpWebResponse; any other WebResponse type makes
                // this cast throw InvalidCastException.
                message += "Status Code\t: " + ((HttpWebResponse)e.Response).StatusCode + "\r\n";
                message += "Status Description\t: " + ((HttpWebResponse)e.Response).StatusDescription + "\r\n";
                message += "\r\n";
            }

            JoinErrorMessage(e, ref message);

            return message;
        }

        /// <summary>
        /// スタック トレース上のメソッドの呼び出し履歴を改行し返します
        /// </summary>
        /// <param name="sStackTrace">Exception.StackTrace</param>
        private void StackTraceNewLine(ref string sStackTrace)
        {
            // Splits on 場, which removes that character; pieces that are empty or start with a
            // space are dropped, and each kept piece is cut at its last '\n' and gets 場 and CRLF
            // put back.
            string[] asa = sStackTrace.Split('場');

            sStackTrace = "";

            foreach (string sa in asa)
            {
                if (!String.IsNullOrEmpty(sa) && !sa.StartsWith(" "))
                {
                    if (sa.Contains('\n'))
                    {
                        sStackTrace += "場" + sa.Substring(0, sa.LastIndexOf('\n')) + "\r\n";
                    }
                    else
                    {
                        sStackTrace += "場" + sa + "\r\n";
                    }
                }
            }
        }

        /// <summary>
        /// エラー用文字列に必要な情報を付加します
        /// </summary>
        /// <param name="e">エラー</param>
        /// <param name="message">エラー用文字列</param>
        private void JoinErrorMessage(Exception e, ref string message)
        {
            // Appends nothing when any of these values is null; an exception that was never thrown
            // has a null StackTrace, so it adds no lines at all.
            if (e == null || e.StackTrace == null || e.Message == null || e.GetType().FullName == null)
            {
                return;
            }

            string stackTrace = e.StackTrace;

            if (stackTrace.Contains("場所"))
            {
                StackTraceNewLine(ref stackTrace);
            }

            message += "---- Message ----" + "\r\n";
            message += e.Message + "\r\n";
            message += "---- Type ----" + "\r\n";
            message += e.GetType().FullName + "\r\n";
            message += "---- StackTrace ----" + "\r\n";
            message += stackTrace;
        }
    }
}
