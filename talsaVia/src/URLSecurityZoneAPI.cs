/*
 * Makes the portal's host a trusted site for the current Windows user. isValidIP returns a URL's
 * host only when that host is an IP address literal. SetZoneMapIp stores such an address as a
 * range under the per-user zone map and sets the http or https value to the trusted zone number.
 */
using System;
using System.Net;
using Microsoft.Win32;

namespace talsaVia
{
    /// <summary>
    /// 把门户地址加入当前用户IE安全设置的受信任站点区域
    /// </summary>
    class URLSecurityZoneAPI
    {
        private const string ZoneMapRanges = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Ranges";
        /// <summary>
        /// 受信任的站点区域
        /// </summary>
        private const int URLZONE_TRUSTED = 2;

        /// <summary>
        /// 取地址中的IP，主机不是IP地址时返回空串
        /// </summary>
        public static string isValidIP(string url)
        {
            Uri uri;
            IPAddress ip;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && IPAddress.TryParse(uri.Host, out ip))
            {
                return uri.Host;
            }
            return "";
        }

        /// <summary>
        /// 写入受信任站点的IP范围，已有该IP的范围则沿用
        /// </summary>
        public static bool SetZoneMapIp(string ip, bool isHttps)
        {
            try
            {
                using (RegistryKey ranges = Registry.CurrentUser.CreateSubKey(ZoneMapRanges))
                {
                    string[] names = ranges.GetSubKeyNames();
                    string rangeName = null;
                    foreach (string name in names)
                    {
                        using (RegistryKey range = ranges.OpenSubKey(name))
                        {
                            // GetValue returns an object, and string.Equals(object) is true only
                            // for a string with the same text. Ranges with no ":Range" value, or
                            // with a value of another type, are passed over.
                            if (ip.Equals(range.GetValue(":Range")))
                            {
                                rangeName = name;
                                break;
                            }
                        }
                    }
                    // This loop runs only when no range holds the address, and it picks the lowest
                    // unused name: with Range1 and Range3 present, i=1 is taken and i=2 gives
                    // Range2. It always ends, because names is finite.
                    for (int i = 1; rangeName == null; i++)
                    {
                        if (Array.IndexOf(names, "Range" + i) < 0)
                        {
                            rangeName = "Range" + i;
                        }
                    }
                    using (RegistryKey range = ranges.CreateSubKey(rangeName))
                    {
                        range.SetValue(":Range", ip);
                        // Only the given scheme's value is written, so a later call with the other
                        // scheme adds to the same key and keeps the first one.
                        range.SetValue(isHttps ? "https" : "http", URLZONE_TRUSTED, RegistryValueKind.DWord);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
