/*
 * Holds the updater's shared static state and helpers. It reads the local update settings file in
 * the application folder into static fields, adds a trailing backslash to paths, and records the
 * system directory paths. Instances carry no state, so getInstance just returns a new object.
 * Callers run GetUpdateUrlLocalInfo on it to fill UpdateUri, LocalVersion and LocalDate, and
 * should check the returned status before using those fields.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;




namespace update
{
    class BaseMethodClass
    {
//变量声明
        #region 变量声明
        public enum ReadConfigStatus
        {
            /// <summary>
            /// OK means all three nodes were read, ERROR means the load or a parse failed, and
            /// NOFILE means the file is absent.
            /// </summary>
            OK=0,
            ERROR=-1,
            NOFILE=-2
        }
        public static string System32Path = "";
        public static string System64Path = "";
        public static string UpdateUri;
        public static int dwPtr = 0; //是否有软件在运行
        public static bool bClosing = false;

        public static string LocalVersion;
        public static DateTime LocalDate;

        public static string UpdateVersion;
        public static DateTime UpdateDate;

        public static bool bUpdateStatus = false;  //软件是否需要更新
        public static bool UpdateSOK = true; //文件是否下载成功,下载完成开始更新


        public static bool bCancel = false;
        public static bool UpdateSuccess = true;

        #endregion

        public static BaseMethodClass getInstance()
        {
            return new BaseMethodClass();
        }

        public ReadConfigStatus GetUpdateUrlLocalInfo()
        {
            XmlDocument LocalDoc;
            XmlNamespaceManager LocalNsmgr;
            ReadConfigStatus status;
            if (File.Exists(Application.StartupPath + "\\update\\UpdateInfo.xml"))
            {

                LocalDoc = new XmlDocument();
                try
                {
                    LocalDoc.Load(Application.StartupPath + "\\update\\UpdateInfo.xml"); //加载 XML 文档。
                    LocalNsmgr = new XmlNamespaceManager(LocalDoc.NameTable); //添加命名空间
                    // SelectSingleNode gives null for a missing node, so the InnerText access
                    // throws and the catch reports ERROR. Fields assigned before the failure keep
                    // their new values.
                    UpdateUri = LocalDoc.SelectSingleNode("UpdateInfo/Url", LocalNsmgr).InnerText;
                    LocalVersion = LocalDoc.SelectSingleNode("UpdateInfo/version", LocalNsmgr).InnerText;
                    LocalDate = Convert.ToDateTime(LocalDoc.SelectSingleNode("UpdateInfo/LastTime", LocalNsmgr).InnerText);
                    status = ReadConfigStatus.OK;
                }
                catch
                {
                    status = ReadConfigStatus.ERROR;
                }
            }
            else
            {
                return (ReadConfigStatus.NOFILE);
            }
            return status;

        }

        //检测url路径是否以“\”结尾,如果不是以“\”结尾,则在后面添加"\"
        #region 检测路径结尾是否为"\"
        public static string CheckUriPath(string Uri)
        {
            // Only the check trims. A backslash is appended to the untrimmed string, so "dir "
            // becomes "dir \" while "dir\ " is returned unchanged.
            if (!Uri.Trim().EndsWith("\\"))
            {
                return Uri += "\\";
            }
            return Uri;
        }
        #endregion 


        public static void GetSystemPath()
        {
            // On a 32-bit system System64Path is left as it was (initially empty).
            if (Environment.Is64BitOperatingSystem)
            {
                System64Path = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\";
                System32Path = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\";
            }
            else
            {
                System32Path = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\";
            }
        }
    }
}
