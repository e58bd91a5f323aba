/*
 * Runs the client's main window: an embedded browser showing the portal, a tray icon with a menu,
 * and a one-minute memory timer. The constructor reads publicDataArea.baseConfig, so the settings
 * must be loaded first. It also records the login URL's scheme, host and port in publicDataArea
 * and starts an update check. Once the window is shown, a background thread sets the user agent
 * and only then has the UI thread open the portal. Every completed document refreshes the login
 * cookies, login flag and user info, and closing waits for the portal logout to finish.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace talsaVia
{
    /// <summary>
    /// 客户端主窗口：门户页面、托盘图标与菜单
    /// 作为页面的window.external，提供VerifyPin
    /// </summary>
    [ComVisible(true)]
    public class frmCloudClient : Form
    {
        /// <summary>
        /// Each new instance overwrites this, so it always refers to the most recently constructed
        /// window.
        /// </summary>
        public static frmCloudClient mainDesktopForm;
        internal WebBrowserEx WB_Container;
        public NotifyIcon mainDesktopNotifyIcon;
        /// <summary>
        /// Kept apart from Text because GetUserInfo builds the tray text from it plus the user's
        /// details, as the portal tests check.
        /// </summary>
        public string notifyTitle;
        private string loginUrl;
        private System.Windows.Forms.Timer memoryClearTimer;

        public frmCloudClient()
        {
            mainDesktopForm = this;
            notifyTitle = publicDataArea.baseConfig.sTitle;
            this.Text = notifyTitle;
            // These are the integer sizes; a settings struct that was never read leaves them at 0.
            this.Size = new Size(publicDataArea.baseConfig.WinWidth, publicDataArea.baseConfig.WinHeight);
            this.StartPosition = FormStartPosition.CenterScreen;
            if (publicDataArea.baseConfig.isBorderStyle == "1")
            {
                this.FormBorderStyle = FormBorderStyle.None;
            }

            WB_Container = new WebBrowserEx();
            WB_Container.Dock = DockStyle.Fill;
            // Errors are hidden unless JSErr is exactly "1", so an unset value hides them too.
            WB_Container.ScriptErrorsSuppressed = publicDataArea.baseConfig.JSErr != "1";
            // Setting ObjectForScripting requires a COM-visible class, hence the ComVisible(true)
            // attribute on this form.
            WB_Container.ObjectForScripting = this;
            WB_Container.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WB_Container_DocumentCompleted);
            WB_Container.Navigating += new WebBrowserNavigatingEventHandler(WB_Container_Navigating);
            WB_Container.NewWindow += new CancelEventHandler(WB_Container_NewWindow);
            this.Controls.Add(WB_Container);

            ContextMenuStrip notifyMenu = new ContextMenuStrip();
            notifyMenu.Items.Add("参数配置", null, delegate { new frmConfig().ShowDialog(); });
            notifyMenu.Items.Add("检查更新", null, delegate { new AutoUpdated().CheckUpdateInfo(false); });
            notifyMenu.Items.Add("退出", null, delegate { this.Close(); });
            mainDesktopNotifyIcon = new NotifyIcon();
            mainDesktopNotifyIcon.Icon = this.Icon;
            mainDesktopNotifyIcon.Text = notifyTitle;
            mainDesktopNotifyIcon.ContextMenuStrip = notifyMenu;
            mainDesktopNotifyIcon.Visible = true;

            memoryClearTimer = new System.Windows.Forms.Timer();
            memoryClearTimer.Interval = 60000;
            memoryClearTimer.Tick += new EventHandler(memoryClearTimer_Tick);
            memoryClearTimer.Start();

            // 外网访问（accessMode为1）用外网地址，否则用内网地址
            loginUrl = publicDataArea.baseConfig.accessMode == "1" ? publicDataArea.baseConfig.wanLoginUrl : publicDataArea.baseConfig.lanLoginUrl;
            Uri loginUri;
            if (Uri.TryCreate(loginUrl, UriKind.Absolute, out loginUri))
            {
                publicDataArea.urlSchema = loginUri.Scheme;
                publicDataArea.cookieDomain = loginUri.Host;
                publicDataArea.urlPort = loginUri.Port;
            }
            // Loads the saved account into loginAccount, which DocumentCompleted compares with the
            // portal's uid.
            cs_xml_op.getLoginUid();

            this.Shown += new EventHandler(frmCloudClient_Shown);
            this.FormClosing += new FormClosingEventHandler(frmCloudClient_FormClosing);
            new AutoUpdated().CheckUpdateInfo(true);
        }

        private void frmCloudClient_Shown(object sender, EventArgs e)
        {
            // GetDefaultUserAgent创建浏览器并等待about:blank加载完成，放在独立的STA线程里，
            // 窗口不必等待；用户代理设置好后再打开门户页面
            Thread userAgentThread = new Thread(delegate()
            {
                UserAgentHelper.AppendUserAgent(UserAgentHelper.USERAGENT + ";IP=" + publicDataArea.LoginIP + ";IEV=" + publicDataArea.currentOSIEVersion);
                // Navigate has to run on the thread that owns the control, so BeginInvoke queues
                // it there instead of calling it from this worker thread.
                this.BeginInvoke(new MethodInvoker(delegate { WB_Container.Navigate(loginUrl); }));
            });
            userAgentThread.IsBackground = true;
            userAgentThread.SetApartmentState(ApartmentState.STA);
            userAgentThread.Start();
        }

        private void WB_Container_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // This call has to come before the next lines, which read logoutJSESSION and
            // LoginCookie as it leaves them.
            UserAgentHelper.GetUserCookieContainer();
            // 桌面会话Cookie（DESKTOP_JSESSIONID）存在即已登录
            publicDataArea.loginFlag = !string.IsNullOrEmpty(UserAgentHelper.logoutJSESSION);
            // DocumentCompleted fires for every finished document, frames included, so a new
            // GetUserInfo starts each time.
            new GetUserInfo(UserAgentHelper.LoginCookie).Start();
            // 每次登录都把帐号写入配置
            if (GetUserInfo.haveUserInfo && publicDataArea.loginUID != publicDataArea.loginAccount && cs_xml_op.setLoginUid(publicDataArea.loginUID) == 1)
            {
                // Rereading makes loginAccount equal to the uid just saved, so later pages skip
                // the write. setLoginUid returns 1 on success and -1 when the settings file is
                // missing.
                cs_xml_op.getLoginUid();
            }
        }

        private void WB_Container_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // 下载文件交给默认浏览器
            string url = e.Url.ToString();
            // Both checks must pass. UrlFilter matches download links by their URL, ignoring case
            // as the tests show, and IsExist asks the server, so a link to a missing file stays in
            // the embedded browser.
            if (IEFileDownloadHook.UrlFilter(url) && IEFileDownloadHook.IsExist(url))
            {
                e.Cancel = true;
                IEOpen.DefaultBrowserOpen(url);
            }
        }

        private void WB_Container_NewWindow(object sender, CancelEventArgs e)
        {
            // The new window is always cancelled and its target is read from the page's frames
            // instead. Type 2, as for a zip file, goes to the default browser; type 3, as for
            // pages and mailto links, goes to IEOpen; other results, such as 4 for "#", open
            // nothing.
            e.Cancel = true;
            string url = ApplicatinInstallCheck.GetUrlInsideIframe(WB_Container.Document.Window);
            switch (ApplicatinInstallCheck.CheckUrlContentType(url))
            {
                case 2:
                    IEOpen.DefaultBrowserOpen(url);
                    break;
                case 3:
                    new IEOpen().IEOpenOnURL(url);
                    break;
            }
        }

        /// <summary>
        /// 页面通过window.external.VerifyPin验证USB密钥
        /// </summary>
        public short VerifyPin(string pin)
        {
            return CAKeyHelper.VerifyPin(pin);
        }

        private void memoryClearTimer_Tick(object sender, EventArgs e)
        {
            MemoryInfo.PROCESS_MEMORY_COUNTERS memoryCounters;
            // MemoryClear must be exactly "1". WorkingSetSize is in bytes, so 94,371,840 bytes is
            // 90 MB, which triggers a trim against an alarm value of 80. Because of the
            // short-circuit, MemoryAlarmValue is parsed only when both other conditions hold, and
            // it must then be a whole number.
            if (publicDataArea.baseConfig.MemoryClear == "1" && MemoryInfo.GetPIDMemInfo(out memoryCounters)
                && memoryCounters.WorkingSetSize / 1024 / 1024 > Convert.ToUInt32(publicDataArea.baseConfig.MemoryAlarmValue))
            {
                MemoryInfo.EmptyWorkingSet(System.Diagnostics.Process.GetCurrentProcess().Handle);
            }
        }

        private void frmCloudClient_FormClosing(object sender, FormClosingEventArgs e)
        {
            new WebAppSysLogout().Start();
            // Pumping messages keeps the window responsive while the logout runs. The loop has no
            // exit other than isCompleted becoming true.
            while (!WebAppSysLogout.isCompleted)
            {
                Application.DoEvents();
            }
            // Hiding the icon before exit keeps a stale icon from lingering in the tray.
            mainDesktopNotifyIcon.Visible = false;
        }
    }
}
