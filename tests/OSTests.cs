/*
 * Tests OS, which reads this machine through System.Management's Win32_OperatingSystem class.
 * ReadOS sets the thread culture, which the management class reports as OSLanguage, and
 * WIN32_OPERATINGSYSTEM_VERSION, which overrides the reported version, then restores both.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace ObreLia.Tests
{
    public class OSTests
    {
        private static OS ReadOS(string culture, string version)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Environment.SetEnvironmentVariable("WIN32_OPERATINGSYSTEM_VERSION", version);
                // Both values are restored before the object is used, so the test relies on OS
                // reading them while it is constructed.
                return new OS();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
                Environment.SetEnvironmentVariable("WIN32_OPERATINGSYSTEM_VERSION", null);
            }
        }

        [Fact]
        public void OSReportsThisMachine()
        {
            OS os = ReadOS("ja-JP", null);
            Assert.Equal(Environment.OSVersion.VersionString, os.Caption);
            Assert.Equal(Environment.OSVersion.Version.ToString(), os.Version);
            // 1041 is the LCID of ja-JP.
            Assert.Equal(1041, os.Language);
            Assert.Equal(OS.OsLanguage.Japanese, os.GetOsLanguage());
            Assert.Equal(OS.OsLanguage.Unknown, ReadOS("en-US", null).GetOsLanguage());
        }

        [Fact]
        public void OSVersionMapsByPrefix()
        {
            // Versions map by their leading numbers, so 5.2 counts as XP and 3.51 matches nothing.
            Assert.Equal(OS.OsVersion.Windows10, ReadOS("en-US", "10.0.19045").GetOsVersion());
            Assert.Equal(OS.OsVersion.Windows8_1, ReadOS("en-US", "6.3.9600").GetOsVersion());
            Assert.Equal(OS.OsVersion.Windows7, ReadOS("en-US", "6.1.7601").GetOsVersion());
            Assert.Equal(OS.OsVersion.WindowsXp, ReadOS("en-US", "5.2.3790").GetOsVersion());
            Assert.Equal(OS.OsVersion.Windows98, ReadOS("en-US", "4.10.2222").GetOsVersion());
            Assert.Equal(OS.OsVersion.Unknown, ReadOS("en-US", "3.51.1057").GetOsVersion());

            OS os = ReadOS("en-US", null);
            Assert.Equal("Windows 10", os.GetOsVersionName(OS.OsVersion.Windows10));
            Assert.Equal("Windows 8.1", os.GetOsVersionName(OS.OsVersion.Windows8_1));
            Assert.Equal("Windows XP", os.GetOsVersionName(OS.OsVersion.WindowsXp));
            // Unknown has no name and gives null.
            Assert.Null(os.GetOsVersionName(OS.OsVersion.Unknown));
        }
    }
}
