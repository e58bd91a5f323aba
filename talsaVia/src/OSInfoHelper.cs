/*
 * Builds short text descriptions of the client environment: the operating system from WMI, the
 * primary screen's pixel size, the WebBrowser control's version and the entry assembly's version.
 * Each method is static, reads fresh data on every call and shares no state with the others.
 */
using System;
using System.Management;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace talsaVia
{
    public class OSInfoHelper
    {
        /// <summary>
        /// 获取操作系统名称，产品价格版本，操作系统信息
        /// </summary>
        /// <returns></returns>
        public static string GetOSFriendlyName()
        {
            string result = string.Empty;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption,Version,CSDVersion,OSArchitecture FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection rows = searcher.Get())
            {
                foreach (ManagementObject os in rows)
                {
                    // A null property becomes empty text, but its separating space remains. So
                    // Caption X, Version 6.1, no CSDVersion and OSArchitecture 64-bit give "X
                    // [6.1]  [64-bit]", with two spaces in the middle.
                    result = (os["Caption"] != null ? os["Caption"].ToString().Trim() : "") + " " + (os["Version"] != null ? "[" + os["Version"].ToString().Trim() + "]" : "") + " "
                            + (os["CSDVersion"] != null ? os["CSDVersion"].ToString().Trim() : "") + " " + (os["OSArchitecture"] != null ? "[" + os["OSArchitecture"].ToString().Trim() + "]" : "");
                    os.Dispose();
                    break;
                }
            }
            return result;
        }

        public static string GetScreenDescription()
        {
            return Screen.PrimaryScreen.Bounds.Width.ToString() + "×" + Screen.PrimaryScreen.Bounds.Height.ToString();
        }


        public static string GetIEVersion()
        {
            using (WebBrowser wb = new WebBrowser())
            {
                return wb.Version.ToString();
            }
        }

        public static string GetClientVersion()
        {
            // GetEntryAssembly is the process's startup executable, so this reports the
            // executable's version even when called from another assembly.
            return Assembly.GetEntryAssembly().GetName().Version.ToString();//获取当前运行版本
        }

    }


}
