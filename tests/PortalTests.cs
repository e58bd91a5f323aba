/*
 * Runs the client's portal code against the portal at PortalUrl. xUnit runs the constructor anew
 * for each test, pointing baseConfig's LAN address at that portal each time. Login posts the login
 * form and returns the resulting cookie header. UserInfoJson queries the user-info endpoint at the
 * scheme, host and port held in publicDataArea, which only an opened main window sets.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using talsaVia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The client's portal calls against the portal stand-in of stubs/portal.
    /// </summary>
    public class PortalTests : ProgramFolder
    {
        /// <summary>
        /// PortalUrl has no trailing slash; each path is appended with its leading "/".
        /// </summary>
        private readonly string portal = PortalUrl;

        public PortalTests()
        {
            publicDataArea.baseConfig = new publicDataArea.BASECONFIG { lanLoginUrl = portal + "/", accessMode = "0", autoCheck = "False", tThresholds = "5000", sTitle = "客户端" };
        }

        /// <summary>
        /// Logs in through the login form and gives the cookies as the page shows them.
        /// </summary>
        private string Login(string uid, string password)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(portal + "/login");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The redirect is not followed, so the response read is the login response itself,
            // which carries JSESSIONID and DESKTOP_JSESSIONID.
            request.AllowAutoRedirect = false;
            request.CookieContainer = new CookieContainer();
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                // Sent unencoded, so uid and password must not contain & or =.
                writer.Write("uid=" + uid + "&password=" + password);
            }
            request.GetResponse().Close();
            // Returns the cookies in header form, "name=value; name=value".
            return request.CookieContainer.GetCookieHeader(request.RequestUri);
        }

        private static string UserInfoJson(CookieContainer cookies)
        {
            // The "?client" query does not affect routing, because the portal matches on the path
            // alone.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new System.Uri(publicDataArea.urlSchema + "://" + publicDataArea.cookieDomain + ":" + publicDataArea.urlPort + "/ui-desktop/getLoginUserInfo?client"));
            request.CookieContainer = cookies;
            using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void LoggedInUserIsShownInTheTrayAndLogoutEndsTheSession()
        {
            // Opening the window sets the urlSchema, cookieDomain and urlPort that UserInfoJson
            // uses, and creates the tray icon that GetUserInfo writes to.
            using (frmCloudClient form = OpenMainWindow())
            {
                string cookie = Login("zhangsan", "123456");
                CookieContainer cookies = UserAgentHelper.GetUserCookieContainer(cookie);
                Assert.NotEmpty(UserAgentHelper.logoutJSESSION);
                // Set by hand, because no browser page completes here to set it.
                publicDataArea.loginFlag = true;
                GetUserInfo.haveUserInfo = false;

                new GetUserInfo(cookie).Start();
                // PGetUserStart is private and static, so it is read by reflection. Waiting until
                // it is false as well as haveUserInfo being true means the fetch has fully ended
                // before the tray text is checked.
                FieldInfo fetching = typeof(GetUserInfo).GetField("PGetUserStart", BindingFlags.NonPublic | BindingFlags.Static);
                WaitFor(delegate { return GetUserInfo.haveUserInfo && !(bool)fetching.GetValue(null); });
                Assert.Equal("zhangsan", publicDataArea.loginUID);
                Assert.Equal("信息中心", publicDataArea.dataInfo.data.organName);
                Assert.Equal("客户端\n单位：市政府办公厅\n部门：信息中心\n用户：张三（ID:zhangsan）".Replace("\n", System.Environment.NewLine), form.mainDesktopNotifyIcon.Text);
                form.mainDesktopNotifyIcon.Visible = false;

                // With this long title, the title plus user details exceed 63 characters.
                // NotifyIcon.Text accepts at most 63, and the test expects the text cut to exactly
                // 63 with the title kept at the start.
                form.notifyTitle = "办公客户端，市政府办公厅信息中心为各单位提供的统一办公门户，请用本单位帐号登录";
                GetUserInfo.haveUserInfo = false;
                new GetUserInfo(cookie).Start();
                WaitFor(delegate { return GetUserInfo.haveUserInfo; });
                Assert.True(GetUserInfo.haveUserInfo);
                Assert.Equal(63, form.mainDesktopNotifyIcon.Text.Length);
                Assert.StartsWith(form.notifyTitle, form.mainDesktopNotifyIcon.Text);

                // The portal ends a session only when the cookie matches the posted JSESSIONID, so
                // status 0 afterwards shows that SysLogout sent both.
                Assert.True(UserAgentHelper.SysLogout());
                Assert.Equal("{\"status\":0}", UserInfoJson(cookies));
            }
        }

        [Fact]
        public void LinksGoByTheirContentType()
        {
            // 2 for a download such as a zip file, 3 for a page or a mailto link, 4 for "#".
            Assert.Equal(2, ApplicatinInstallCheck.CheckUrlContentType(portal + "/files/setup.zip"));
            Assert.Equal(3, ApplicatinInstallCheck.CheckUrlContentType(portal + "/"));
            Assert.Equal(4, ApplicatinInstallCheck.CheckUrlContentType("#"));
            Assert.Equal(3, ApplicatinInstallCheck.CheckUrlContentType("mailto:zhangsan@example.org"));
        }

        [Fact]
        public void DownloadLinksAreFilteredAndCheckedOnTheServer()
        {
            // The upper-case SETUP.ZIP passes, so the filter ignores case.
            Assert.True(IEFileDownloadHook.UrlFilter(portal + "/files/SETUP.ZIP"));
            Assert.False(IEFileDownloadHook.UrlFilter(portal + "/ui-desktop/"));
            Assert.True(IEFileDownloadHook.IsExist(portal + "/files/setup.zip"));
            Assert.False(IEFileDownloadHook.IsExist(portal + "/files/missing.zip"));

            // Port 0 lets the system choose a free port. The thread below accepts one connection,
            // reads the request and sends an empty 200 after 500 ms, so IsExist must wait at least
            // that long.
            TcpListener slowServer = new TcpListener(IPAddress.Loopback, 0);
            slowServer.Start();
            new Thread(delegate()
            {
                using (TcpClient client = slowServer.AcceptTcpClient())
                {
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    Thread.Sleep(500);
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n");
                    client.GetStream().Write(answer, 0, answer.Length);
                }
            }) { IsBackground = true }.Start();
            Assert.True(IEFileDownloadHook.IsExist("http://127.0.0.1:" + ((IPEndPoint)slowServer.LocalEndpoint).Port + "/files/setup.zip"));
        }
    }
}
