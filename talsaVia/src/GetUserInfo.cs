/*
 * Fetches the logged-in user's profile from the server on a BackgroundWorker thread and stores the
 * JSON reply, parsed, in publicDataArea.dataInfo. It also writes a summary of the profile into the
 * main form's tray tooltip. Start launches the worker only while logged in and before a profile
 * has been obtained. DoWork then claims a static flag under a lock so that one fetch runs across
 * all instances, and RunWorkerCompleted releases it. haveUserInfo becomes true only after a reply
 * whose data object is not null, which stops later Start calls from fetching again.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;


namespace talsaVia
{
    /// <summary>
    /// 取得用户信息
    /// </summary>
    public class GetUserInfo
    {
        /// <summary>
        /// Runs DoWork off the UI thread; cancellation is used only to mark a fetch that lost the
        /// race for the shared flag.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorkerGetUserInfo;
        private string Cookie = string.Empty;
        /// <summary>
        /// Static, so every instance shares it: true while some worker holds the fetch, and set
        /// only under PGetUserLock.
        /// </summary>
        private static bool PGetUserStart = false;
        private static readonly object PGetUserLock = new object();
        /// <summary>
        /// Set true once a profile has been stored and reset to false on any exception, so a later
        /// Start retries after a failure.
        /// </summary>
        public static bool haveUserInfo = false;


        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="Cookie">Cookie信息</param>
        public GetUserInfo(string Cookie)
        {
            this.Cookie = Cookie;
            this.backgroundWorkerGetUserInfo = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerGetUserInfo.WorkerReportsProgress = true;
            this.backgroundWorkerGetUserInfo.WorkerSupportsCancellation = true;
            this.backgroundWorkerGetUserInfo.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerGetUserInfo_DoWork);
            this.backgroundWorkerGetUserInfo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerGetUserInfo_RunWorkerCompleted);
        }


        public void Start()
        {
            // All four tests must pass; the IsBusy check keeps RunWorkerAsync from being called on
            // a running worker, which would throw.
            if (publicDataArea.loginFlag && !haveUserInfo && !this.backgroundWorkerGetUserInfo.IsBusy && !PGetUserStart)
            {
                this.backgroundWorkerGetUserInfo.RunWorkerAsync();
            }
        }


        private void backgroundWorkerGetUserInfo_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Clears the shared flag so a later Start can fetch again, unless this worker found it
            // taken by another fetch.
            if (!e.Cancelled) PGetUserStart = false;
        }

        private void backgroundWorkerGetUserInfo_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Test and set happen under one lock so two workers cannot both see the flag clear;
            // the loser sets e.Cancel, which RunWorkerCompleted reads so that it leaves the
            // winner's flag alone.
            lock (PGetUserLock)
            {
                if (!PGetUserStart) { PGetUserStart = true; }
                else { e.Cancel = true; return; }
            }

            try
            {
                StringBuilder builder = new StringBuilder("");
                Uri url = publicDataArea.urlPort == 80 ? new Uri(publicDataArea.urlSchema + "://" + publicDataArea.cookieDomain + "/ui-desktop/getLoginUserInfo?client") : new Uri(publicDataArea.urlSchema + "://" + publicDataArea.cookieDomain + ":" + publicDataArea.urlPort + "/ui-desktop/getLoginUserInfo?client");
                HttpWebRequest loginReq = (HttpWebRequest)WebRequest.CreateDefault(url);

                // When autoCheck is false the request goes out directly with no proxy; when it is
                // true the system proxy settings are used.
                if (!Convert.ToBoolean(publicDataArea.baseConfig.autoCheck))
                {
                    loginReq.Proxy = null;
                }
                else
                {
                    loginReq.Proxy = WebRequest.GetSystemWebProxy();
                }

                loginReq.Timeout = 5000;
                loginReq.Accept = "*/*";

                // The session cookie is sent with the request; if no container can be built, no
                // request is made and haveUserInfo keeps its value.
                CookieContainer cookieC = UserAgentHelper.GetUserCookieContainer(Cookie);
                if (cookieC != null)
                {
                    loginReq.CookieContainer = cookieC;
                    // GetResponse throws for error statuses and for the 5000 ms timeout, so those
                    // cases end in the catch below.
                    HttpWebResponse loginResponse = (HttpWebResponse)loginReq.GetResponse();
                    if (loginResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream loginStream = loginResponse.GetResponseStream())
                        {
                            StreamReader sr = new StreamReader(loginStream, System.Text.Encoding.UTF8);
                            char[] buff = new char[256];
                            // The body is decoded as UTF-8 and read in 256-character chunks until
                            // Read returns 0.
                            int readIndex = sr.Read(buff, 0, 256);
                            while (readIndex > 0)
                            {
                                builder.Append(buff, 0, readIndex);
                                readIndex = sr.Read(buff, 0, 256);
                            }
                            sr.Close();

                            // A blank body leaves dataInfo untouched; otherwise the text is
                            // re-encoded and parsed as a LoginUserInfo object, replacing any
                            // earlier value.
                            if (!string.IsNullOrWhiteSpace(builder.ToString()))
                            {
                                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(builder.ToString())))
                                {
                                    publicDataArea.dataInfo = (LoginUserInfo)new DataContractJsonSerializer(typeof(LoginUserInfo)).ReadObject(stream);
                                }

                                if (publicDataArea.dataInfo != null && publicDataArea.dataInfo.data != null)
                                {
                                    // Null fields become "" for the UID and "？" in the tooltip, so
                                    // a partial profile still produces text.
                                    publicDataArea.loginUID = publicDataArea.dataInfo.data.userId == null ? "" : publicDataArea.dataInfo.data.userId;
                                    string notifyText = frmCloudClient.mainDesktopForm.notifyTitle + System.Environment.NewLine +
                                                                                            "单位：" + (publicDataArea.dataInfo.data.unitName == null ? "？" : publicDataArea.dataInfo.data.unitName) + System.Environment.NewLine +
                                                                                            "部门：" + (publicDataArea.dataInfo.data.organName == null ? "？" : publicDataArea.dataInfo.data.organName) + System.Environment.NewLine +
                                                                                            "用户：" + (publicDataArea.dataInfo.data.realName == null ? "？" : publicDataArea.dataInfo.data.realName) + "（ID:" + (publicDataArea.dataInfo.data.userId == null ? "？" : publicDataArea.dataInfo.data.userId) + "）";
                                    // A tray tooltip holds at most 63 characters, so a longer text is cut there.
                                    frmCloudClient.mainDesktopForm.mainDesktopNotifyIcon.Text = notifyText.Length > 63 ? notifyText.Substring(0, 63) : notifyText;

                                    haveUserInfo = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure, whether network or parse, is swallowed and leaves fetching
                // open to a retry.
                haveUserInfo = false;
            }
        }
    }
}
