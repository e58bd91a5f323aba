/*
 * Checks and changes the COM registration of DLL files, with all three methods static and sharing
 * no state. IsRegistered only looks for the CLSID key under HKEY_CLASSES_ROOT. Register and
 * UnRegister check that the file exists, run regsvr32 silently on it, wait for it to end and turn
 * its exit code into an ActiveCOMOperateStatus value. Any exception becomes a Fail status.
 */
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;

namespace update
{
    public class ActiveCOMHelper
    {
        /// <summary>
        /// 根据CLSID判断COM组件是否已经注册
        /// </summary>
        /// <param name="clsid">CLSID</param>
        /// <returns>返回组件是否注册</returns>
        public static bool IsRegistered(string clsid)
        {
            bool found = false;

            // The doubled braces give literal braces, so clsid "ABC" gives "CLSID\{ABC}" and the
            // caller must pass the GUID without braces.
            string regpath = string.Format(@"CLSID\{{{0}}}", clsid);
            // OpenSubKey opens the key read-only and returns null when it is missing, which leaves
            // found false.
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(regpath);
            if (regKey != null)
            {
                found = true;
                // Only the key's existence is needed, so its handle is closed at once.
                regKey.Close();
            }

            return found;
        }


        /// <summary>
        /// 注册COM组件
        /// </summary>
        /// <param name="file">DLL文件全路径</param>
        /// <returns>返回操作结果状态</returns>
        public static ActiveCOMOperateStatus Register(string file)
        {
            try
            {
                // A missing file returns RegisterNoFile before any process is started.
                if (!File.Exists(file))
                {
                    return ActiveCOMOperateStatus.RegisterNoFile;
                }

                // If Process.Start returns null, no exit code is read and this starting value is
                // what gets returned.
                ActiveCOMOperateStatus status = ActiveCOMOperateStatus.RegisterOK;

                // The path is quoted so that a path with spaces, such as C:\My Libs\a.dll, reaches
                // regsvr32 as one argument.
                string args = " \"" + file + "\"";
                // The /s switch suppresses regsvr32's message boxes, so its result comes only from
                // the exit code.
                Process proc = Process.Start("regsvr32", args + " /s");
                if (proc != null)
                {
                    // This blocks the caller with no timeout until regsvr32 ends.
                    proc.WaitForExit();
                }
                if (proc != null && proc.HasExited)
                {
                    int exitCode = proc.ExitCode;
                    // An exit code of 0 means success and any other value, such as 3, gives
                    // RegisterFail.
                    if (exitCode == 0)
                    {
                        status = ActiveCOMOperateStatus.RegisterOK;
                    }
                    else
                    {
                        status = ActiveCOMOperateStatus.RegisterFail;
                    }
                }
                if (proc != null)
                {
                    proc.Close();
                }

                return status;
            }
            catch 
            {
                // Any exception, for example when regsvr32 cannot be started, is reported as
                // RegisterFail.
                return ActiveCOMOperateStatus.RegisterFail;
            }
            
        }

        /// <summary>
        /// 卸载COM组件
        /// </summary>
        /// <param name="file">DLL文件全路径</param>
        /// <returns>返回操作结果状态</returns>
        public static ActiveCOMOperateStatus UnRegister(string file)
        {
            try
            {

                if (!File.Exists(file))
                {
                    return ActiveCOMOperateStatus.UnRegisterNoFile;
                }

                ActiveCOMOperateStatus status = ActiveCOMOperateStatus.UnRegisterOK;

                string args = " \"" + file + "\"";
                // Adding /u makes regsvr32 unregister the file, still silently.
                Process proc = Process.Start("regsvr32", args + " /s /u");
                if (proc != null)
                {
                    proc.WaitForExit();
                }
                if (proc != null && proc.HasExited)
                {
                    int exitCode = proc.ExitCode;
                    if (exitCode == 0)
                    {
                        status = ActiveCOMOperateStatus.UnRegisterOK;
                    }
                    else
                    {
                        // Any nonzero exit code from the unregister run gives UnRegisterFail.
                        status = ActiveCOMOperateStatus.UnRegisterFail;
                    }
                }
                if (proc != null)
                {
                    proc.Close();
                }

                return status;
            }
            catch 
            {
                return ActiveCOMOperateStatus.UnRegisterFail;
            }
        }

        /// <summary>
        /// COM状态机
        /// </summary>
        public enum ActiveCOMOperateStatus
        {
            /// <summary>
            /// 注册完成
            /// </summary>
            RegisterOK = 0,
            /// <summary>
            /// 注册失败
            /// </summary>
            RegisterFail = 1,
            /// <summary>
            /// 无要注册的文件
            /// </summary>
            RegisterNoFile = 2,
            /// <summary>
            /// 取消注册完成
            /// </summary>
            UnRegisterOK = 3,
            /// <summary>
            /// 取消注册失败
            /// </summary>
            UnRegisterFail = 4,
            /// <summary>
            /// 无要取消注册的文件
            /// </summary>
            UnRegisterNoFile = 5
        }
    }
}
