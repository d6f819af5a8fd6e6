/*
 * Two static helpers for directory paths: one appends the platform separator to a path that lacks
 * one, and the other builds a per-application folder under the user's application-data folder.
 */
using System;
using System.IO;

namespace ObreLia
{
    /// <summary>
    /// ディレクトリパスの操作用クラスです
    /// </summary>
    public class DirectoryPath
    {
        /// <summary>
        /// パスの最後にディレクトリ区切り文字があるかをチェックします(ない場合は、対象に追加します)
        /// </summary>
        /// <param name="path">対象パス(変数参照渡し)</param>
        /// <returns>true:区切り文字を追加した場合</returns>
        public static bool CheckSeparator(ref string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // After the check above, the length test always holds. With '\' as the separator,
            // "C:\data" becomes "C:\data\" and the method returns true, while "C:\data\" is left
            // as it is and the method returns false.
            if (path.Length >= 1 && path[path.Length - 1] != Path.DirectorySeparatorChar)
            {
                path += Path.DirectorySeparatorChar;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 対象自社アプリケーションのディレクトリを返します
        /// </summary>
        /// <param name="appName">アプリケーション名</param>
        /// <returns>「{ApplicationData}/Solneno/{appName}」</returns>
        public static string GetApplicationDataFolder(string appName)
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                Path.DirectorySeparatorChar +
                "Solneno" +
                Path.DirectorySeparatorChar +
                appName;
            
            return dir;
        }
    }
}
