using System;
using System.Reflection;

namespace ObreLia
{
    /// <summary>
    /// アセンブリ データ操作用
    /// </summary>
    public class AssemblyData
    {
        // バージョン
        private Version applicationVersion;
        /// <summary>バージョン情報を取得します (読み取り専用)</summary>
        public Version ApplicationVersion
        {
            get
            {
                return applicationVersion;
            }
        }

        // 著作権
        private string copyright;
        /// <summary>著作権情報を取得します (読み取り専用)</summary>
        public string Copyright
        {
            get
            {
                return copyright;
            }
        }

        /// <summary>
        /// アセンブリ データ操作用のインスタンスを初期化します
        /// </summary>
        /// <param name="executingAssembly">アセンブリ</param>
        public AssemblyData(Assembly executingAssembly)
        {
            // If executingAssembly is null, GetName throws inside SetVersion, the exception is
            // swallowed here, and ApplicationVersion stays null.
            try
            {
                SetVersion(ref executingAssembly);
            }
            catch { }

            try
            {
                SetCopyright(ref executingAssembly);
            }
            catch { }
        }

        /// <summary>
        /// バージョン情報を取得します
        /// </summary>
        /// <param name="executingAssembly">アセンブリ</param>
        private void SetVersion(ref Assembly executingAssembly)
        {
            // 実行中アプリケーションの名前取得
            AssemblyName asmName = executingAssembly.GetName();

            // 実行中アプリケーションのバージョン取得
            applicationVersion = asmName.Version;
        }

        /// <summary>
        /// 著作権情報を取得します
        /// </summary>
        /// <param name="executingAssembly">アセンブリ</param>
        private void SetCopyright(ref Assembly executingAssembly)
        {
            // 実行中アプリケーションの著作権を取得
            var ascr = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyCopyrightAttribute));

            // 実行中アプリケーションの著作権取得
            copyright = ascr.Copyright;
        }
    }
}
