/*
 * Updates the client by comparing the version in the local UpdateInfo.xml with the one in the
 * update server folder, then copying that folder's files into the program folder. All state passes
 * through static fields of BaseMethodClass: CheckUpdateInfo fills the versions, dates and
 * bUpdateStatus, and UpdateFiles relies on them, so it must run after a successful check. When
 * shown, the form runs the check, shows both versions and enables the Update button only when the
 * server is newer. Clicking it copies the files, reports the result, starts talsaVia.exe and
 * closes, and Cancel stops a copy between files.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace update
{
    /// <summary>
    /// 升级窗口：比较本地与升级服务器的版本，把服务器目录的文件复制到客户端目录
    /// </summary>
    public class frmUpdate : Form
    {
        private Label lblVersion;
        private ProgressBar pbUpdate;
        private Button btnUpdate;
        private Button btnCancel;

        public frmUpdate()
        {
            this.Text = "客户端升级";
            this.ClientSize = new Size(400, 130);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            lblVersion = new Label { Location = new Point(12, 12), Size = new Size(376, 40) };
            pbUpdate = new ProgressBar { Location = new Point(12, 56), Size = new Size(376, 20) };
            btnUpdate = new Button { Text = "升级", Location = new Point(232, 90), Enabled = false };
            btnCancel = new Button { Text = "取消", Location = new Point(313, 90) };
            btnUpdate.Click += new EventHandler(btnUpdate_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            this.Controls.AddRange(new Control[] { lblVersion, pbUpdate, btnUpdate, btnCancel });
            this.Shown += new EventHandler(frmUpdate_Shown);
        }

        /// <summary>
        /// 读取本地与服务器的升级信息，服务器版本较新时bUpdateStatus为true
        /// </summary>
        internal BaseMethodClass.ReadConfigStatus CheckUpdateInfo()
        {
            // Cleared first so that a failed read returns with the flag false and a later
            // UpdateFiles copies nothing, instead of acting on a flag left from an earlier call.
            BaseMethodClass.bUpdateStatus = false;
            BaseMethodClass.ReadConfigStatus status = BaseMethodClass.getInstance().GetUpdateUrlLocalInfo();
            if (status != BaseMethodClass.ReadConfigStatus.OK)
            {
                return status;
            }
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.Load(BaseMethodClass.CheckUriPath(BaseMethodClass.UpdateUri) + "UpdateInfo.xml");
                // A missing node makes InnerText throw, and a bad date or version string throws
                // too. All of these end in the catch and return ERROR.
                BaseMethodClass.UpdateVersion = xmlD.SelectSingleNode("UpdateInfo/version").InnerText;
                BaseMethodClass.UpdateDate = Convert.ToDateTime(xmlD.SelectSingleNode("UpdateInfo/LastTime").InnerText);
                // 与客户端检查更新相同，按版本号的数字比较
                BaseMethodClass.bUpdateStatus = new Version(BaseMethodClass.UpdateVersion).CompareTo(new Version(BaseMethodClass.LocalVersion)) > 0;
            }
            catch
            {
                return BaseMethodClass.ReadConfigStatus.ERROR;
            }
            return status;
        }

        /// <summary>
        /// 复制服务器目录中除UpdateInfo.xml外的文件，注册非.NET的DLL，写入新版本信息
        /// </summary>
        internal bool UpdateFiles()
        {
            // Nothing is copied unless the last CheckUpdateInfo found a newer server version.
            if (!BaseMethodClass.bUpdateStatus)
            {
                return false;
            }
            // The flags are reset for each run: UpdateSOK records copy failures or a cancel, and
            // UpdateSuccess records registration or save failures.
            BaseMethodClass.bCancel = false;
            BaseMethodClass.UpdateSOK = true;
            BaseMethodClass.UpdateSuccess = true;
            // Only files at the top level of the server folder are taken; subfolders are not
            // copied.
            string[] files = Directory.GetFiles(BaseMethodClass.CheckUriPath(BaseMethodClass.UpdateUri));
            pbUpdate.Maximum = files.Length;
            pbUpdate.Value = 0;
            foreach (string file in files)
            {
                // Lets a Cancel click run between files. That handler sets bCancel, and copying
                // stops before the next file.
                Application.DoEvents();
                if (BaseMethodClass.bCancel)
                {
                    BaseMethodClass.UpdateSOK = false;
                    break;
                }
                string fileName = Path.GetFileName(file);
                // The server's version file is not copied into the program folder. The local copy
                // under update is rewritten only after every file has succeeded.
                if (!fileName.Equals("UpdateInfo.xml", StringComparison.OrdinalIgnoreCase))
                {
                    string target = Application.StartupPath + "\\" + fileName;
                    try
                    {
                        // Existing files are overwritten. A failed copy marks the run as failed,
                        // but the loop goes on with the remaining files.
                        File.Copy(file, target, true);
                    }
                    catch
                    {
                        BaseMethodClass.UpdateSOK = false;
                        continue;
                    }
                    // Only unmanaged DLLs that report COM registration are registered, and
                    // Register runs only when the earlier checks pass.
                    if (Path.GetExtension(target).ToLower().Equals(".dll") && !SysPublicHelper.IsCLRDll(target) && SysPublicHelper.IsComRegisterDll(target)
                        && ActiveCOMHelper.Register(target) != ActiveCOMHelper.ActiveCOMOperateStatus.RegisterOK)
                    {
                        BaseMethodClass.UpdateSuccess = false;
                    }
                }
                pbUpdate.Value++;
            }
            // After any copy failure, cancel or registration failure, the saved version stays old,
            // so the next check still offers the update.
            if (!BaseMethodClass.UpdateSOK || !BaseMethodClass.UpdateSuccess)
            {
                return false;
            }
            try
            {
                XmlDocument LocalDoc = new XmlDocument();
                LocalDoc.Load(Application.StartupPath + "\\update\\UpdateInfo.xml");
                LocalDoc.SelectSingleNode("UpdateInfo/version").InnerText = BaseMethodClass.UpdateVersion;
                LocalDoc.SelectSingleNode("UpdateInfo/LastTime").InnerText = BaseMethodClass.UpdateDate.ToString("yyyy-MM-dd HH:mm:ss");
                LocalDoc.Save(Application.StartupPath + "\\update\\UpdateInfo.xml");
                // The static values follow the saved file, so later reads and the success message
                // show the new version.
                BaseMethodClass.LocalVersion = BaseMethodClass.UpdateVersion;
                BaseMethodClass.LocalDate = BaseMethodClass.UpdateDate;
            }
            catch
            {
                BaseMethodClass.UpdateSuccess = false;
            }
            return BaseMethodClass.UpdateSuccess;
        }

        private void frmUpdate_Shown(object sender, EventArgs e)
        {
            // Only NOFILE and ERROR close the form here; any other status goes on to show the
            // versions.
            switch (CheckUpdateInfo())
            {
                case BaseMethodClass.ReadConfigStatus.NOFILE:
                    MessageBox.Show("升级配置文件不存在！", "升级失败", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                case BaseMethodClass.ReadConfigStatus.ERROR:
                    MessageBox.Show("无法获取升级服务器的版本信息！", "升级失败", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
            }
            lblVersion.Text = "当前版本：" + BaseMethodClass.LocalVersion + "（" + BaseMethodClass.LocalDate.ToString("yyyy-MM-dd") + "）" + Environment.NewLine
                + "最新版本：" + BaseMethodClass.UpdateVersion + "（" + BaseMethodClass.UpdateDate.ToString("yyyy-MM-dd") + "）";
            if (!BaseMethodClass.bUpdateStatus)
            {
                MessageBox.Show("当前已是最新版本！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
                return;
            }
            btnUpdate.Enabled = true;
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // The button is disabled first. Otherwise DoEvents in UpdateFiles would let a second
            // click start another copy. With the button disabled, Cancel only sets bCancel instead
            // of closing the form.
            btnUpdate.Enabled = false;
            if (UpdateFiles())
            {
                MessageBox.Show("升级成功，当前版本：" + BaseMethodClass.LocalVersion, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("升级未完成！", "升级失败", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The client is started whatever the result.
            Process.Start(Application.StartupPath + "\\talsaVia.exe");
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // 复制中由UpdateFiles停止，未开始升级则直接关闭
            BaseMethodClass.bCancel = true;
            if (btnUpdate.Enabled)
            {
                this.Close();
            }
        }
    }
}
