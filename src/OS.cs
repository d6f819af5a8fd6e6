/*
 * Queries WMI's Win32_OperatingSystem class in the constructor and keeps the caption, version
 * string and language code it reports. GetOsVersion maps the version string to an OsVersion by its
 * leading digits, and GetOsVersionName turns that value into display text. GetOsLanguage
 * recognises only code 1041, which it returns as Japanese.
 */
using System.Management;

namespace ObreLia
{
    /// <summary>
    /// OSの情報を保持するクラスです
    /// </summary>
    public class OS
    {
        /// <summary>
        /// OSバージョンを保持する列挙型です
        /// </summary>
        public enum OsVersion
        {
            Unknown = -1,
            Windows95 = 0,
            Windows98 = 1,
            WindowsMe = 2,
            Windows2000 = 3,
            WindowsXp = 4,
            WindowsVista = 5,
            Windows7 = 6,
            Windows8 = 7,
            Windows8_1 = 8,
            Windows10 = 9,
        }

        public enum OsLanguage
        {
            Unknown = -1,
            Japanese = 0
        }

        private string caption;
        /// <summary>
        /// Caption is kept exactly as WMI reports it; the version mapping below uses only Version.
        /// </summary>
        public string Caption
        {
            get
            {
                return caption;
            }
        }
        private string version;
        public string Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Stays 0 when OSLanguage cannot be parsed, because TryParse writes 0 on failure.
        /// </summary>
        private int language;
        public int Language
        {
            get
            {
                return language;
            }
        }

        /// <summary>
        /// The WMI query runs on every construction, and any exception from it is not caught, so it
        /// leaves the constructor.
        /// </summary>
        public OS()
        {
            using (ManagementClass managementClass = new ManagementClass("Win32_OperatingSystem"))
            {
                using (ManagementObjectCollection m = managementClass.GetInstances())
                {
                    // If several instances are returned, the last one's values are kept; if none
                    // are returned, the fields keep their defaults (null, null, 0) and
                    // GetOsVersion returns Unknown.
                    foreach (ManagementObject result in m)
                    {
                        caption = result["Caption"].ToString();
                        version = result["Version"].ToString();
                        int.TryParse(result["OSLanguage"].ToString(), out language);
                    }
                }
            }
        }

        /// <summary>
        /// OSを取得します
        /// </summary>
        /// <returns>OsVersion</returns>
        public OsVersion GetOsVersion()
        {
            if (string.IsNullOrEmpty(Version))
            {
                return OsVersion.Unknown;
            }
            // Matching is by prefix on the dotted version string: "6.1.7601" gives Windows7 and
            // "10.0.19045" gives Windows10, and anything unmatched falls through to Unknown.
            if (Version.StartsWith("10.0"))
            {
                return OsVersion.Windows10;
            }
            if (Version.StartsWith("6.3"))
            {
                return OsVersion.Windows8_1;
            }
            if (Version.StartsWith("6.2"))
            {
                return OsVersion.Windows8;
            }
            if (Version.StartsWith("6.1"))
            {
                return OsVersion.Windows7;
            }
            if (Version.StartsWith("6.0"))
            {
                return OsVersion.WindowsVista;
            }
            if (Version.StartsWith("5.2"))
            { //64ビットはこれらしい。
                return OsVersion.WindowsXp;
            }
            if (Version.StartsWith("5.1"))
            {
                return OsVersion.WindowsXp;
            }
            if (Version.StartsWith("5.0"))
            {
                return OsVersion.Windows2000;
            }
            if (Version.StartsWith("4.90"))
            {
                return OsVersion.WindowsMe;
            }
            if (Version.StartsWith("4.10"))
            {
                return OsVersion.Windows98;
            }
            if (Version.StartsWith("4.0"))
            {
                return OsVersion.Windows95;
            }

            return OsVersion.Unknown;
        }

        /// <summary>
        /// OS表示用文字列を返します
        /// </summary>
        /// <param name="version">OsVersion</param>
        /// <returns> 'Windows' + 'バージョン名'</returns>
        public string GetOsVersionName(OsVersion version)
        {
            string windows = "Windows ";

            // Example: for a version starting with "6.3", GetOsVersionName(GetOsVersion()) returns
            // "Windows 8.1".
            switch (version)
            {
                case OsVersion.Windows10:
                    return windows + "10";
                case OsVersion.Windows8_1:
                    return windows + "8.1";
                case OsVersion.Windows8:
                    return windows + "8";
                case OsVersion.Windows7:
                    return windows + "7";
                case OsVersion.WindowsVista:
                    return windows + "Vista";
                case OsVersion.WindowsXp:
                    return windows + "XP";
                case OsVersion.Windows2000:
                    return windows + "2000";
                case OsVersion.WindowsMe:
                    return windows + "ME";
                case OsVersion.Windows98:
                    return windows + "98";
                case OsVersion.Windows95:
                    return windows + "95"; //3.1以前は対応していません。
                // Reached for Unknown and for any value not listed above, so the caller gets null
                // instead of a name.
                default:
                    return null;
            }
        }

        public OsLanguage GetOsLanguage()
        {
            // 1041 is the only code that is mapped; any other value, including the 0 left by a
            // failed parse, gives Unknown.
            if(Language == 1041)
            {
                return OsLanguage.Japanese;
            }
            return OsLanguage.Unknown;
        }
    }
}
