/*
 * Detects an installed Microsoft Office by probing the LocalMachine registry for the InstallRoot
 * keys of Office 11.0, 12.0, 14.0, 15.0 and 16.0, newest first, and records the first hit in the
 * static OfficeVersion property. The 32-bit registry view is searched completely before the 64-bit
 * view, and a key only counts when it exists and carries a Path value. VersionFunction must run
 * before OfficeVersion is read; until then the property holds the enum's default value.
 */
using Microsoft.Win32;

namespace DCS_100.MyDatas
{
    public static class OfficeData
    {
        /// <summary>
        /// Office 的版本
        /// </summary>
        public static OfficeVersion OfficeVersion { get; set; }

        /// <summary>
        /// 检测Office
        /// </summary>
        /// <returns>如果检测到Office返回true，否则返回false</returns>
        public static bool VersionFunction()
        {
            RegistryKey Reg = null;

            // Each key stays null when OpenSubKey finds no such subkey.
            RegistryKey office2003key = null;
            RegistryKey office2007key = null;
            RegistryKey office2010key = null;
            RegistryKey office2013key = null;
            RegistryKey office2016key = null;

            Reg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            // Registry versions map to the enum as 11.0 to V2003, 12.0 to V2007, 14.0 to V2010,
            // 15.0 to V2013 and 16.0 to V2016.
            office2003key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\11.0\Common\InstallRoot");
            office2007key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\Common\InstallRoot");
            office2010key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\14.0\Common\InstallRoot");
            office2013key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\15.0\Common\InstallRoot");
            office2016key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\16.0\Common\InstallRoot");

            // A key that exists without a Path value is treated like a missing key, and the check
            // moves on to the next older version.
            if (office2016key != null && office2016key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2016;
                return true;
            }
            else if (office2013key != null && office2013key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2013;
                return true;
            }
            else if (office2010key != null && office2010key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2010;
                return true;
            }
            else if (office2007key != null && office2007key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2007;
                return true;
            }
            else if (office2003key != null && office2003key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2003;
                return true;
            }

            // Reached only when the 32-bit view found nothing. So if that view has 14.0 with a
            // Path and the 64-bit view has 16.0, the result is V2010.
            Reg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            office2003key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\11.0\Common\InstallRoot");
            office2007key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\Common\InstallRoot");
            office2010key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\14.0\Common\InstallRoot");
            office2013key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\15.0\Common\InstallRoot");
            office2016key = Reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\16.0\Common\InstallRoot");

            if (office2016key != null && office2016key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2016;
                return true;
            }
            else if (office2013key != null && office2013key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2013;
                return true;
            }
            else if (office2010key != null && office2010key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2010;
                return true;
            }
            else if (office2007key != null && office2007key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2007;
                return true;
            }
            else if (office2003key != null && office2003key.GetValue("Path") != null)
            {
                OfficeVersion = OfficeVersion.V2003;
                return true;
            }
            else
            {
                // Only this branch reports false, after both views failed on all five versions.
                OfficeVersion = OfficeVersion.VNone;
                return false;
            }
        }
    }

}
