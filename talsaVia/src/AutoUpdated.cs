/*
 * Runs client update checks against a server on BackgroundWorker threads. CheckUpdateInfo reads
 * the server address through BaseMethodClass, loads UpdateInfo.xml from it, compares its version
 * with the local one and reports to the user by message box. When it starts update.exe it sets
 * UpdateTag, and its completion handler then closes the application. hasUpdatedInfo makes the same
 * comparison silently, leaves its answer in resultUpdateCheck and clears isBusyCheckUpdate when
 * done. Static flags shared by every instance, guarded by one lock, keep each kind of check from
 * running twice at once.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Diagnostics;

namespace talsaVia
{
    public class AutoUpdated
    {
        /// <summary>
        /// Static, so the guard holds across instances; PStartU covers the interactive check and
        /// PStartUC the silent one.
        /// </summary>
        private static bool PStartU = false;
        private static bool PStartUC = false;
        private static readonly object PStartLock = new object();
        /// <summary>
        /// Starts true and is set false only when a silent check completes without being cancelled;
        /// callers wait on it before reading resultUpdateCheck.
        /// </summary>
        public static  bool isBusyCheckUpdate = true;
        /// <summary>
        /// 0 means a newer version, -1 up to date, -2 download or parse failed, 1 address error, 2
        /// config file missing, and 3 another config status. Its initial 0 matches the
        /// newer-version code, so it means nothing until isBusyCheckUpdate is false.
        /// </summary>
        public static  int resultUpdateCheck = 0;
        /// <summary>
        /// 检查客户端更新状态
        /// </summary>
        private BackgroundWorker backgroundWorkerUpdate;
        private BackgroundWorker backgroundWorkerUpdateCheck;
        /// <summary>
        /// When true, the up-to-date and check-failure messages are suppressed, but the config
        /// errors are still shown.
        /// </summary>
        private bool IsNoUpdateMsgTip;


        #region 客户端自动升级

        /// <summary>
        /// Each call creates a new worker, so IsBusy is always false here and only PStartU can stop
        /// the start.
        /// </summary>
        public void CheckUpdateInfo(bool IsNoUpdateMsgTip)
        {
            this.IsNoUpdateMsgTip = IsNoUpdateMsgTip;
            backgroundWorkerUpdate = new BackgroundWorker();
            backgroundWorkerUpdate.WorkerReportsProgress = true;
            backgroundWorkerUpdate.WorkerSupportsCancellation = true;
            backgroundWorkerUpdate.DoWork += new DoWorkEventHandler(backgroundWorkerUpdate_DoWork);
            backgroundWorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerUpdate_RunWorkerCompleted);
            if (!backgroundWorkerUpdate.IsBusy && !PStartU)
            {
                backgroundWorkerUpdate.RunWorkerAsync();
            }
        }

        #region 检查 业务模块升级信息

        /// <summary>
        /// 检查更新主线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            // Second guard inside the worker covers two callers passing the outer check before
            // either set the flag; the lock lets only one of them take it, and the other is
            // marked cancelled so that its completion leaves the flag alone.
            lock (PStartLock)
            {
                if (!PStartU)
                {
                    PStartU = true;
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Only OK continues; the other statuses end the work, and the completion handler still
            // runs and clears PStartU.
            BaseMethodClass.ReadConfigStatus readInfo = BaseMethodClass.getInstance().GetUpdateUrlLocalInfo();
            switch (readInfo)
            {
                case BaseMethodClass.ReadConfigStatus.ERROR:
                    MessageBox.Show("无法获取升级服务器地址！", "升级失败");
                    return;
                case BaseMethodClass.ReadConfigStatus.NOFILE:
                    MessageBox.Show("配置文件读取失败！", "升级失败");
                    return;
                case BaseMethodClass.ReadConfigStatus.OK: break;
                default: return;
            }

            XmlDocument xmlD = new XmlDocument();
            xmlD.XmlResolver = null;
            try
            {
                // The file name is appended to whatever CheckUriPath returns for UpdateUri.
                xmlD.Load(BaseMethodClass.CheckUriPath(BaseMethodClass.UpdateUri) + "UpdateInfo.xml");
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlD.NameTable);
                // Expects a root UpdateInfo with version, LastTime and Description children and no
                // namespace. A missing node, an unparsable date or a bad version string throws and
                // lands in the catch below.
                BaseMethodClass.UpdateVersion = xmlD.SelectSingleNode("UpdateInfo/version", nsmgr).InnerText;
                BaseMethodClass.UpdateDate = Convert.ToDateTime(xmlD.SelectSingleNode("UpdateInfo/LastTime", nsmgr).InnerText);
                BaseMethodClass.UpdateDescription = xmlD.SelectSingleNode("UpdateInfo/Description", nsmgr).InnerText;
                // Versions are compared by their numbers, so "1.10" sorts above "1.9".
                if (new Version(BaseMethodClass.UpdateVersion).CompareTo(new Version(BaseMethodClass.LocalVersion)) > 0)
                {
                    MessageBox.Show("发现新版本（版本号：" + BaseMethodClass.UpdateVersion + "  更新日期："
                        + BaseMethodClass.UpdateDate.ToString("yyyy-MM-dd") + "）  " + Environment.NewLine + Environment.NewLine
                        + "详细信息：" + Environment.NewLine +
                        "  " + Environment.NewLine + BaseMethodClass.UpdateDescription + Environment.NewLine + "  " + Environment.NewLine + "点击确认升级到新版本！",
                        "客户端自动升级提示",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    try
                    {
                        // UpdateTag is set only after the start succeeds, so a failed launch shows
                        // its error and leaves the application running.
                        Process.Start("update.exe", "ls-client-update is-must-have-parent");
                        BaseMethodClass.UpdateTag = true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Equal versions also land here, since only a strictly greater server version
                    // triggers the update.
                    if (!IsNoUpdateMsgTip)
                    {
                        MessageBox.Show("当前已是最新版本！", "更新检测信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!IsNoUpdateMsgTip)
                {
                    MessageBox.Show("检查更新失败！" + Environment.NewLine + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

        /// <summary>
        /// 完成检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorkerUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reset here, not in DoWork, so the guard also covers the early returns; a worker
            // that found the guard taken leaves it to the one that holds it.
            if (!e.Cancelled) PStartU = false;
            // After update.exe has been started, the message loop of this thread is ended and then
            // all forms are closed.
            if (BaseMethodClass.UpdateTag)
            {
                Application.ExitThread();
                Application.Exit();
            }
        }

        #endregion

        /// <summary>
        /// Silent counterpart of CheckUpdateInfo, guarded by PStartUC instead of PStartU; only the
        /// config-error cases show a message.
        /// </summary>
        public void hasUpdatedInfo()
        {
            backgroundWorkerUpdateCheck = new BackgroundWorker();
            backgroundWorkerUpdateCheck.WorkerReportsProgress = true;
            backgroundWorkerUpdateCheck.WorkerSupportsCancellation = true;
            backgroundWorkerUpdateCheck.DoWork += new DoWorkEventHandler(backgroundWorkerUpdateCheck_DoWork);
            backgroundWorkerUpdateCheck.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerUpdateCheck_RunWorkerCompleted);
            if (!backgroundWorkerUpdateCheck.IsBusy && !PStartUC)
            {
                backgroundWorkerUpdateCheck.RunWorkerAsync();
            }
        }
        private void backgroundWorkerUpdateCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            lock (PStartLock)
            {
                if (!PStartUC)
                {
                    PStartUC = true;
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Every path past the guard sets resultUpdateCheck before returning, so a completed
            // check always leaves a code for the caller.
            BaseMethodClass.ReadConfigStatus readInfo = BaseMethodClass.getInstance().GetUpdateUrlLocalInfo();
            switch (readInfo)
            {
                case BaseMethodClass.ReadConfigStatus.ERROR:
                    MessageBox.Show("无法获取升级服务器地址！", "升级失败");
                    resultUpdateCheck = 1;
                    return;
                case BaseMethodClass.ReadConfigStatus.NOFILE:
                    MessageBox.Show("配置文件读取失败！", "升级失败");
                    resultUpdateCheck = 2;
                    return;
                case BaseMethodClass.ReadConfigStatus.OK: break;
                default: resultUpdateCheck = 3; return;
            }

            XmlDocument xmlD = new XmlDocument();
            xmlD.XmlResolver = null;
            try
            {
                xmlD.Load(BaseMethodClass.CheckUriPath(BaseMethodClass.UpdateUri) + "UpdateInfo.xml");
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlD.NameTable);
                BaseMethodClass.UpdateVersion = xmlD.SelectSingleNode("UpdateInfo/version", nsmgr).InnerText;
                BaseMethodClass.UpdateDate = Convert.ToDateTime(xmlD.SelectSingleNode("UpdateInfo/LastTime", nsmgr).InnerText);
                BaseMethodClass.UpdateDescription = xmlD.SelectSingleNode("UpdateInfo/Description", nsmgr).InnerText;
                // Example: server "2.1.0" against local "2.0.9" gives 0, and identical strings
                // give -1.
                if (new Version(BaseMethodClass.UpdateVersion).CompareTo(new Version(BaseMethodClass.LocalVersion)) > 0)
                {
                    resultUpdateCheck = 0;
                }
                else
                {
                    resultUpdateCheck = -1;
                }
            }
            catch
            {
                resultUpdateCheck = -2;
            }
        }
        /// <summary>
        /// A cancelled run lost the guard to another check, so it leaves both flags for that
        /// check's completion to clear.
        /// </summary>
        private void backgroundWorkerUpdateCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled) return;
            PStartUC = false;
            isBusyCheckUpdate = false;
        }
        /// <summary>
        /// Runs Command as an executable and blocks the caller until it exits; null or empty does
        /// nothing. The whole string is the file name, so arguments can't be passed in it, and a
        /// failure to start is reported by message box.
        /// </summary>
        public void run(string Command)
        {
            if (Command != null && !Command.Equals(""))
            {
                Process proc = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Command;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                // UseShellExecute has to be false for the standard streams to be redirected.
                startInfo.UseShellExecute = false;
                proc.StartInfo = startInfo;
                try
                {
                    proc.Start();
                    // The redirected output is read as it comes, so a child that writes much of it
                    // can't block on a full pipe.
                    proc.BeginOutputReadLine();
                    proc.BeginErrorReadLine();
                    proc.WaitForExit();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    proc.Close();
                }
                finally
                {
                    proc.Close();
                }
            }
        }
    }
}
