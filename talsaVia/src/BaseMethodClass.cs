/*
 * Holds client-update state in static fields and offers small path and version helpers.
 * GetUpdateUrlLocalInfo reads update\UpdateInfo.xml under the startup folder into UpdateUri,
 * LocalVersion and LocalDate, and reports the outcome as a ReadConfigStatus. The other update
 * fields and flags only get their initial values here. CheckUriPath, GetSystemPath and
 * GetClientVersion keep no state.
 */
using System.Windows.Forms; using System;
using System.Xml;
using System.IO;

namespace talsaVia
{
    /// <summary>
    /// All state is static; getInstance returns a new object each call, with no shared instance.
    /// </summary>
    class BaseMethodClass
    {
        /// <summary>
        /// OK is the only non-negative value. ERROR means the file was found but could not be read
        /// or parsed, and NOFILE means it is absent.
        /// </summary>
        public enum ReadConfigStatus : int
        {
            OK = 0,
            ERROR = -1,
            NOFILE = -2
        }

        /// <summary>
        /// 客户端升级信息
        /// </summary>
        public static string UpdateUri;             //服务端地址   
        public static string LocalVersion;           //客户端版本
        public static System.DateTime LocalDate;
        public static string UpdateVersion;          //服务端版本
        public static System.DateTime UpdateDate;
        public static string UpdateDescription;
        public static int dwPtr = 0;
        /// <summary>
        /// 客户端升级标识位
        /// </summary>
        public static bool UpdateTag = false;
        public static bool bClosing = false;
        ///<summary>
        ///升级退出设置true则升级成功后直接退出客户端
        ///</summary>
        public static bool bUpdateStatus = false;
        public static bool UpdateSOK = true;
        /// <summary>
        /// 终止文件上传
        /// </summary>
        public static bool bCancel = false;

        public static BaseMethodClass getInstance()
        {
            return new BaseMethodClass();
        }

        public ReadConfigStatus GetUpdateUrlLocalInfo()
        {
            // A missing file returns NOFILE without touching any static field. On ERROR, fields
            // assigned before the failing step keep their new values. For example, if LastTime
            // fails to parse, UpdateUri and LocalVersion are already updated.
            if (File.Exists(Application.StartupPath + "\\update\\UpdateInfo.xml"))
            {
                XmlDocument xmlD = new XmlDocument();
                // With no resolver, external entities and DTD references in the file are not
                // fetched.
                xmlD.XmlResolver = null;
                try
                {
                    xmlD.Load(Application.StartupPath + "\\update\\UpdateInfo.xml");
                    // No prefixes are added, so these unprefixed paths only match elements that
                    // are in no namespace.
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlD.NameTable);
                    // A missing element makes SelectSingleNode return null, and reading InnerText
                    // then throws, which the catch turns into ERROR.
                    UpdateUri = xmlD.SelectSingleNode("UpdateInfo/Url", nsmgr).InnerText;
                    LocalVersion = xmlD.SelectSingleNode("UpdateInfo/version", nsmgr).InnerText;
                    // Convert.ToDateTime parses with the current culture, so the same LastTime
                    // text can parse differently on machines with other regional settings.
                    LocalDate = Convert.ToDateTime(xmlD.SelectSingleNode("UpdateInfo/LastTime", nsmgr).InnerText);
                    return ReadConfigStatus.OK;
                }
                catch
                {
                    return ReadConfigStatus.ERROR;
                }
            }
            else
            {
                return ReadConfigStatus.NOFILE;
            }
        }
        /// <summary>
        /// 补全地址末尾的路径分隔符
        /// </summary>
        /// <returns></returns>
        public static string CheckUriPath(string Uri)
        {
            if (!Uri.Trim().EndsWith(@"\"))
            {
                return Uri + @"\";
            }
            else
            {
                return Uri;
            }
        }
        /// <summary>
        /// A 32-bit process on 64-bit Windows gets SysWOW64, matching the folder its file system
        /// redirection would use.
        /// </summary>
        public static string GetSystemPath()
        {
            if (Environment.Is64BitOperatingSystem)
            {
                if (Environment.Is64BitProcess)
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.System);
                }
                else
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
                }
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.System);
        }
        public static string GetClientVersion()
        {
            // Takes the entry assembly's version, not this library's version.
            return System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
        }
    }
}
