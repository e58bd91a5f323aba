/*
 * Starts the desktop client. It raises the process priority, routes unhandled exceptions to
 * message boxes and fills NetWorkHelper's disk-serial and adapter statics. It then checks the
 * WebBrowser control's IE major version and offers a bundled IE8 installer when that version is
 * below 8. Next it reads the configuration: a bad configuration opens the settings form, while a
 * good one records the login IP, registers the LAN and WAN login hosts' IPs through
 * URLSecurityZoneAPI and opens the main form. Any exception escaping startup ends in a single
 * error message box.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace talsaVia
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                System.Diagnostics.Process.GetCurrentProcess().PriorityClass = System.Diagnostics.ProcessPriorityClass.AboveNormal;
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                // CatchException sends UI-thread exceptions to the ThreadException handler instead
                // of the domain handler. The mode must be set before the first window is created,
                // or the call throws.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                                 
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(true);
                // Both calls matter only for their side effects on NetWorkHelper's statics, and
                // each swallows its own failures.
                NetWorkHelper.GetHardDiskID();
                NetWorkHelper.GetAdapters();
                System.Windows.Forms.WebBrowser wb = new System.Windows.Forms.WebBrowser();
                // Only the major part of the control's version is kept; for example, 8.0.7601
                // gives 8.
                publicDataArea.CurrentSystemIEMajor = wb.Version.Major;
                publicDataArea.currentOSIEVersion = publicDataArea.CurrentSystemIEMajor.ToString();

                if (publicDataArea.CurrentSystemIEMajor < 8)
                {
                    // The installer is looked for first under temp, then beside the executable.
                    // With neither file present, only a warning box is shown and startup
                    // continues.
                    if (File.Exists(Application.StartupPath + "\\temp\\IE8-WindowsXP-x86.exe") || File.Exists(Application.StartupPath + "\\IE8-WindowsXP-x86.exe"))
                    {
                        if (MessageBox.Show("   系统检测到当前IE版本过低！" + Environment.NewLine + "   为了您能正常使用政务办公系统，建议升级到IE8+。" + Environment.NewLine + Environment.NewLine + "   确认升级吗？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            AutoUpdated up = new AutoUpdated();
                            if (File.Exists(Application.StartupPath + "\\temp\\IE8-WindowsXP-x86.exe"))
                            {
                                up.run(Application.StartupPath + "\\temp\\IE8-WindowsXP-x86.exe");
                            }
                            else
                            {
                                up.run(Application.StartupPath + "\\IE8-WindowsXP-x86.exe");
                            }
                            // No message loop runs yet, so these calls alone would not end
                            // startup; the return does.
                            Application.ExitThread();
                            Application.Exit();
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("   系统检测到当前IE版本过低！" + Environment.NewLine + "   为了您能正常使用政务办公系统，建议升级到IE8+。" + Environment.NewLine + Environment.NewLine, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                
                // readConfig's result picks the path: 0 opens the settings form and 1 the main
                // form. -1 only shows a message, and any other value ends startup without a
                // message.
                switch (cs_xml_op.readConfig())
                {
                    case 0:
                        MessageBox.Show("配置参数错误，请重新配置参数！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Application.Run(new frmConfig());
                        break;
                    case 1:
                        
                        publicDataArea.LoginIP = NetWorkHelper.DoGetHostIpV4();       
                        string lanIp = URLSecurityZoneAPI.isValidIP(publicDataArea.baseConfig.lanLoginUrl);
                        string wanIp = URLSecurityZoneAPI.isValidIP(publicDataArea.baseConfig.wanLoginUrl);
                        if (!string.IsNullOrWhiteSpace(lanIp))
                        {
                            URLSecurityZoneAPI.SetZoneMapIp(lanIp, false);
                            // Each IP is registered twice, once with false and once with true. A
                            // blank result from isValidIP skips that host entirely.
                            URLSecurityZoneAPI.SetZoneMapIp(lanIp, true);
                        }
                        if (!string.IsNullOrWhiteSpace(wanIp))
                        {
                            URLSecurityZoneAPI.SetZoneMapIp(wanIp, false);
                            URLSecurityZoneAPI.SetZoneMapIp(wanIp, true);
                        }
                        
                        Application.Run(new frmCloudClient());                        
                        break;
                    case -1:
                        MessageBox.Show("配置文件不存在，请重新初始化数据！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;                                               
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("系统异常：" + ex.Message, "出错提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the message and stack trace. The as cast yields null for a non-Exception object,
        /// and the failure that follows is swallowed by the empty catch.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception ex = e.ExceptionObject as Exception;
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
            catch
            { }
        }

        /// <summary>
        /// Receives UI-thread exceptions because CatchException mode is set. After the box is
        /// closed, the message loop keeps running.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show(e.Exception.Message + e.Exception.StackTrace);
            }
            catch
            { }
        }      
    }
}
