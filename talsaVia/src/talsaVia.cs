/*
 * Sets the user agent that WinForms browser controls in this process send, builds cookie
 * containers from the logged-in page's cookie string, and posts a logout request that carries
 * those cookies. UserAgentHelper's static fields link these steps. A GetUserCookieContainer
 * overload stores the raw cookie string, the session id sent at logout and the container SysLogout
 * attaches, so one of them must succeed before SysLogout can return true. WebAppSysLogout runs
 * SysLogout on a BackgroundWorker and uses static flags so only one logout is claimed at a time.
 * The remaining types are a browser control that closes its form when told a child window was
 * destroyed, and COM interop declarations for the shell, MSHTML and the browser object.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using talsaVia;
using System.Security.Principal;
using Microsoft.VisualBasic.Devices;
using System.Security.Permissions;
using SHDocVw;
using FileSecurityLib;
using System.Linq;
using mshtml;
using NAudio;
using NAudio.Utils;

namespace talsaVia
{
    /// <summary>
    /// Static helpers for the user agent, login cookies, logout and element attributes of a
    /// WinForms WebBrowser; all state lives in static fields, so each call sees whatever the last
    /// caller left there.
    /// </summary>
    public class UserAgentHelper
    {
        /// <summary>
        /// Sets a urlmon session option; with URLMON_OPTION_USERAGENT it changes the user agent
        /// used for requests made by browser controls in this process.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        /// <summary>
        /// Builds the base user agent once and caches it in defaultUserAgent, then sets base + ';'
        /// + appendUserAgent; later calls reuse the cache, so a change to
        /// currentSimulationIEVersion after the first call has no effect here.
        /// </summary>
        public static void AppendUserAgent(string appendUserAgent)
        {
            if (string.IsNullOrEmpty(UserAgentHelper.defaultUserAgent))
            {
                UserAgentHelper.defaultUserAgent = UserAgentHelper.GetDefaultUserAgent();
               
                // Example: 'Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1)' splits into three
                // segments; the second loses its leading space when replaced, giving 'Mozilla/4.0
                // (compatible;MSIE 11.0; Windows NT 6.1)'.
                string[] segments = UserAgentHelper.defaultUserAgent.Split(';');
                for (int i = 0; i < segments.Length; i++)
                {
                    if (segments[i].ToUpper().IndexOf("MSIE") >= 0)
                    {
                        // Every non-digit is stripped from the simulated version, so 'IE11' gives
                        // 'MSIE 11.0'; only the first segment containing MSIE in any case is
                        // replaced, and with none the string stays as it was.
                        segments[i] = "MSIE " + Regex.Replace(publicDataArea.currentSimulationIEVersion, "[^0-9]", "", RegexOptions.IgnoreCase) + ".0";
                        break;
                    }
                }
                // Rejoins with ';' and no trailing separator, so the segment count is unchanged.
                StringBuilder stringBuilder = new StringBuilder();
                for (int j = 0; j < segments.Length; j++)
                {
                    if (j == segments.Length - 1)
                    {
                        stringBuilder.Append(segments[j]);
                    }
                    else
                    {
                        stringBuilder.Append(segments[j] + ";");
                    }
                }
                UserAgentHelper.defaultUserAgent = stringBuilder.ToString();
            }
            string userAgent = UserAgentHelper.defaultUserAgent + ";" + appendUserAgent;
            UserAgentHelper.ChangeUserAgent(userAgent);
        }

        /// <summary>
        /// Passes the string's character count as the buffer length; the extern's ANSI marshalling
        /// converts the text.
        /// </summary>
        public static void ChangeUserAgent(string userAgent)
        {
            UserAgentHelper.UrlMkSetSessionOption(UserAgentHelper.URLMON_OPTION_USERAGENT, userAgent, userAgent.Length, 0);
        }

        /// <summary>
        /// Reads navigator.userAgent from a throwaway browser; the WebBrowser control needs an STA
        /// thread, so this has to run on the UI thread.
        /// </summary>
        public static string GetDefaultUserAgent()
        {
            WebBrowser webBrowser = new WebBrowser();
            webBrowser.Navigate("about:blank");
            
            // DoEvents pumps messages so the navigation can finish; other UI events can run
            // re-entrantly while this loop spins.
            while (webBrowser.IsBusy)
            {
                Application.DoEvents();
            }
            
            object domWindow = webBrowser.Document.Window.DomWindow;
            
            // The DOM window is a COM object, so navigator and userAgent are read by late-bound
            // property calls instead of typed members.
            object navigator = domWindow.GetType().InvokeMember("navigator", BindingFlags.GetProperty, null, domWindow, new object[0]);
            
            object objUserAgent = navigator.GetType().InvokeMember("userAgent", BindingFlags.GetProperty, null, navigator, new object[0]);
            webBrowser.Dispose();
            return objUserAgent.ToString();
        }

        /// <summary>
        /// Posts uid and the saved session id as a form body to /login/logout with the login
        /// cookies attached. Returns true only for an HTTP 200 reply whose body was read, and false
        /// for any other status, any exception, or when no cookie container has been saved.
        /// </summary>
        public static bool SysLogout()
        {

            Uri requestUri;
            string url = "/login/logout";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("uid=" + publicDataArea.loginUID);
            stringBuilder.Append("&JSESSIONID=" + UserAgentHelper.logoutJSESSION);
            try
            {
                if (publicDataArea.urlPort == 80)
                {
                    requestUri = new Uri(publicDataArea.urlSchema + "://" + publicDataArea.cookieDomain + url);
                }
                else
                {
                    requestUri = new Uri(publicDataArea.urlSchema + "://" + publicDataArea.cookieDomain + ":" + publicDataArea.urlPort + url);
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.CreateDefault(requestUri);
                // autoCheck false sends the request directly with no proxy; true uses the system
                // proxy settings.
                if (!Convert.ToBoolean(publicDataArea.baseConfig.autoCheck))
                {
                    request.Proxy = null;
                }
                else
                {
                    request.Proxy = WebRequest.GetSystemWebProxy();
                }
                request.Timeout = 5000;
                request.Accept = "*/*";
                // defaultUserAgent is filled by AppendUserAgent; until that has run it is null and
                // adds nothing to this string.
                request.UserAgent = defaultUserAgent + ";DradelinCloudClient;IP=" + publicDataArea.LoginIP + ";IEV=" + publicDataArea.currentOSIEVersion;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the UTF-8 byte count, which differs from the character
                // count when uid or the session id holds non-ASCII text.
                byte[] bytes = Encoding.UTF8.GetBytes(stringBuilder.ToString());
                request.ContentLength = bytes.Length;
                request.KeepAlive = true;
                // 用登陆后的cookieContainer来再次判断，是否确实注销登陆
                CookieContainer userCookieContainer = UserAgentHelper.gloableUserCookieContainer;
                // The container is set before the request is sent, so the session cookies go with it.
                request.CookieContainer = userCookieContainer;
                // The whole body has to be written and the stream closed before GetResponse is
                // called.
                Stream requestStream = request.GetRequestStream();
                try
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    if (requestStream != null)
                    {
                        requestStream.Dispose();
                    }
                }

                // Without a saved container the body has still been posted, but no response is
                // read and the result is false.
                if (userCookieContainer != null)
                {
                    //线程睡眠下：避免以下读取Server的结果为空的情况
                    System.Threading.Thread.Sleep(100);
                    try
                    {
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        {
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                using (Stream responseStream = response.GetResponseStream())
                                {
                                    using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
                                    {
                                        // The body is read and discarded; only the 200 status
                                        // decides the result.
                                        streamReader.ReadToEnd();

                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a container from the main form's page cookies and also stores LoginCookie and
        /// logoutJSESSION. Returns null when the page has no cookies. On an exception it shows a
        /// message box and returns the container as filled so far. In every case the result also
        /// replaces gloableUserCookieContainer.
        /// </summary>
        public static CookieContainer GetUserCookieContainer()
        {
            CookieContainer cookieContainer = new CookieContainer();
            try
            {
                if (!string.IsNullOrWhiteSpace(frmCloudClient.mainDesktopForm.WB_Container.Document.Cookie))
                {
                    UserAgentHelper.LoginCookie = frmCloudClient.mainDesktopForm.WB_Container.Document.Cookie;
                    // Must follow the LoginCookie assignment, since GetUserCookieJsessionID parses
                    // that field.
                    UserAgentHelper.logoutJSESSION = UserAgentHelper.GetUserCookieJsessionID();

                    bool FlagExistsJsessionID = false;
                    string[] cookies = UserAgentHelper.LoginCookie.Split(';');
                    for (int i = 0; i < cookies.Length; i++)
                    {
                        // Example: 'JSESSIONID=abc; t=a=b;' gives 'JSESSIONID','abc' (two parts,
                        // added), ' t','a','b' (three parts, skipped) and an empty trailing
                        // segment (one part, skipped); names and values are trimmed before use.
                        string[] nameValue = cookies[i].Split('=');

                        if (!FlagExistsJsessionID)
                        {
                            if (nameValue[0].Trim().ToUpper().Equals("JSESSIONID"))
                            {
                                FlagExistsJsessionID = true;
                            }
                        }

                        if (nameValue.Length == 2)
                        {
                            Cookie cookie = new Cookie(nameValue[0].Trim(), nameValue[1].Trim());
                            cookie.Domain = publicDataArea.cookieDomain;
                            cookieContainer.Add(cookie);
                        }
                    }
                    // With no JSESSIONID cookie, one is added holding the DESKTOP_JSESSIONID
                    // value, or an empty value when that cookie is absent too.
                    if (!FlagExistsJsessionID)
                    {
                        Cookie cookie = new Cookie("JSESSIONID", UserAgentHelper.GetUserCookieJsessionID());
                        cookie.Domain = publicDataArea.cookieDomain;
                        cookieContainer.Add(cookie);
                    }
                }
                else
                {
                    cookieContainer = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Cookie错误");
            }

            // 赋值静态变量gloableUserCookieContainer，用于后面注销的时候判断注销是否成功
            UserAgentHelper.gloableUserCookieContainer = cookieContainer;
            return cookieContainer;
        }

        /// <summary>
        /// 根据Cookie字符串获取请CookieContainer对
        /// </summary>
        /// <param name="Cookie">从Cookie中取的字符串信息</param>
        /// <returns>CookieContainer对象</returns>
        public static CookieContainer GetUserCookieContainer(string Cookie)
        {
            // Parses like the parameterless overload, but an exception yields null without a
            // message, and gloableUserCookieContainer is only replaced when a container is built,
            // so empty or failing input keeps the previous one.
            CookieContainer cookieContainer = new CookieContainer();
            try
            {
                if (!string.IsNullOrWhiteSpace(Cookie))
                {
                    UserAgentHelper.LoginCookie = Cookie;
                    UserAgentHelper.logoutJSESSION = UserAgentHelper.GetUserCookieJsessionID();

                    bool FlagExistsJsessionID = false;
                    string[] cookies = UserAgentHelper.LoginCookie.Split(';');
                    for (int i = 0; i < cookies.Length; i++)
                    {
                        string[] nameValue = cookies[i].Split('=');

                        if (!FlagExistsJsessionID)
                        {
                            if (nameValue[0].Trim().ToUpper().Equals("JSESSIONID"))
                            {
                                FlagExistsJsessionID = true;
                            }
                        }

                        if (nameValue.Length == 2)
                        {
                            Cookie cookie = new Cookie(nameValue[0].Trim(), nameValue[1].Trim());
                            cookie.Domain = publicDataArea.cookieDomain;
                            cookieContainer.Add(cookie);
                        }
                    }
                    if (!FlagExistsJsessionID)
                    {
                        Cookie cookie = new Cookie("JSESSIONID", UserAgentHelper.GetUserCookieJsessionID());
                        cookie.Domain = publicDataArea.cookieDomain;
                        cookieContainer.Add(cookie);
                    }
                    UserAgentHelper.gloableUserCookieContainer = cookieContainer;
                }
                else
                {
                    cookieContainer = null;
                }
            }
            catch
            {
                cookieContainer = null;
            }
            return cookieContainer;
        }

        /// <summary>
        /// Returns the value of the first cookie in LoginCookie named DESKTOP_JSESSIONID (trimmed
        /// name, any case), or empty when none exists. The value is not trimmed and ends at the
        /// next '='; a segment with that name but no '=' throws inside the try and also yields
        /// empty.
        /// </summary>
        public static string GetUserCookieJsessionID()
        {
            string result = "";
            try
            {
                if (!string.IsNullOrWhiteSpace(UserAgentHelper.LoginCookie))
                {
                    string[] cookies = UserAgentHelper.LoginCookie.Split(';');
                    for (int i = 0; i < cookies.Length; i++)
                    {
                        string[] nameValue = cookies[i].Split('=');
                        if (nameValue[0].Trim().ToUpper().Equals("DESKTOP_JSESSIONID"))
                        {
                            result = nameValue[1];
                            break;
                        }
                    }
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Returns false when no element has that id or the attribute reads as null, since both
        /// throw and are caught; Data then stays empty.
        /// </summary>
        public static bool getHtmlTagAttribute(System.Windows.Forms.WebBrowser wb, string ID, string Attribute, out string Data)
        {
            Data = string.Empty;
            try
            {
                HtmlElement objElement = wb.Document.GetElementById(ID);
                object objData = objElement.GetAttribute(Attribute);
                Data = objData.ToString();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts only 'true' or 'false' in any letter case; any other text, such as '1' or empty,
        /// returns false with Data left false.
        /// </summary>
        public static bool getHtmlTagAttribute(System.Windows.Forms.WebBrowser wb, string ID, string Attribute, out bool Data)
        {
            string objData = string.Empty;
            Data = false;
            try
            {
                HtmlElement objElement = wb.Document.GetElementById(ID);
                objData = objElement.GetAttribute(Attribute).ToString();
                if (objData.ToUpper() == "TRUE" || objData.ToUpper() == "FALSE")
                {
                    Data = Convert.ToBoolean(objData);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when no element has that id, because the null element throws and is
        /// caught.
        /// </summary>
        public static bool setHtmlTagAttribute(System.Windows.Forms.WebBrowser wb, string ID, string Attribute, string data)
        {
            try
            {
                HtmlElement objElement = wb.Document.GetElementById(ID);
                objElement.SetAttribute(Attribute, data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Cache of the rewritten browser user agent, filled once by AppendUserAgent.
        /// </summary>
        private static string defaultUserAgent = null;
        /// <summary>
        /// Container that SysLogout attaches to its request; written by the GetUserCookieContainer
        /// overloads.
        /// </summary>
        public static CookieContainer gloableUserCookieContainer = null;

        /// <summary>
        /// Option id that urlmon uses for the user agent session setting.
        /// </summary>
        private const int URLMON_OPTION_USERAGENT = 268435457;
        public const string USERAGENT = "DradelinCloudClient";
        /// <summary>
        /// Raw cookie string last read; GetUserCookieJsessionID parses this field, so it must be
        /// set first.
        /// </summary>
        public static string LoginCookie = "";
        /// <summary>
        /// Session id sent as the JSESSIONID form field in the logout body.
        /// </summary>
        public static string logoutJSESSION = "";
    }
    /// <summary>
    /// Runs SysLogout off the UI thread; the flags are static, so they are shared by every
    /// instance, and isCompleted is set after the first logout attempt ends and never reset here.
    /// </summary>
    public class WebAppSysLogout
    {
        BackgroundWorker bwLogoutAction;
        public static bool isCompleted = false;
        public static bool pStart = false;
        private static readonly object pStartLock = new object();

        public void Start()
        {
            // A new worker is made on each call, so IsBusy is false here and only pStart stops a
            // second start; the lock in DoWork covers two calls that both see pStart false.
            bwLogoutAction = new BackgroundWorker();
            bwLogoutAction.DoWork += new DoWorkEventHandler(bwLogoutAction_DoWork);
            bwLogoutAction.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwLogoutAction_RunWorkerCompleted);
            if (!bwLogoutAction.IsBusy && !pStart)
            {
                bwLogoutAction.RunWorkerAsync();
            }
        }

        private void bwLogoutAction_DoWork(object sender, DoWorkEventArgs e)
        {
            // Checking and setting pStart under one lock lets only one worker claim the logout.
            lock (pStartLock)
            {
                if (pStart) { e.Cancel = true; return; }
                pStart = true;
            }
            // SysLogout's result is discarded, so isCompleted marks that the attempt ended, not
            // that it succeeded.
            UserAgentHelper.SysLogout();

        }

        private void bwLogoutAction_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that found another logout running leaves pStart and isCompleted to it.
            if (e.Cancelled) return;
            // Clears the claim so a later Start can log out again.
            pStart = false;
            isCompleted = true;
        }
    }
    /// <summary>
    /// Browser control that closes its hosting form when it receives a notice that a child window
    /// was destroyed.
    /// </summary>
    internal class WebBrowserEx : System.Windows.Forms.WebBrowser
    {
        protected override void WndProc(ref Message m)
        {
            const int WM_PARENTNOTIFY = 0x210;
            const int WM_DESTROY = 0x2;
            switch (m.Msg)
            {
                case WM_PARENTNOTIFY:
                    if (!DesignMode)
                    {
                        // WM_PARENTNOTIFY carries the child's event code in WParam; on a destroy
                        // notice the hosting form closes if the parent is a Form, and other
                        // notices change nothing.
                        if ((int)m.WParam == WM_DESTROY)
                        {
                            var parentWindow = Parent as System.Windows.Forms.Form;
                            if (parentWindow != null)
                            {
                                parentWindow.Close();
                            }
                        }
                    }
                    // This message goes to DefWndProc rather than base.WndProc, so the base
                    // control never processes WM_PARENTNOTIFY.
                    DefWndProc(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

    }
}

namespace talsaVia
{
    /// <summary>
    /// Layout of the shell's SHFILEINFO record: icon handle, icon index, attributes, and fixed 260-
    /// and 80-character name buffers marshalled inline.
    /// </summary>
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
namespace mshtml
{
    /// <summary>
    /// Embedded COM declarations matched to MSHTML's interfaces by GUID through type equivalence;
    /// members must stay in native vtable order, since these are IUnknown-based. MSHTML calls
    /// Notify on a registered sink when a watched range changes.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3050F64A-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLChangeSink
    {
        void Notify();
    }
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3050F5F9-98B5-11CF-BB82-00AA00BDCE0B")]
    [ComImport]
    public interface IMarkupContainer
    {
    }
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3050F648-98B5-11CF-BB82-00AA00BDCE0B")]
    [ComImport]
    public interface IMarkupContainer2 : IMarkupContainer
    {
        /// <summary>
        /// Registers a change sink and returns a cookie; the same cookie goes to
        /// UnRegisterForDirtyRange to stop notifications.
        /// </summary>
        void RegisterForDirtyRange([In][MarshalAs(UnmanagedType.Interface)] IHTMLChangeSink pChangeSink, out uint pdwCookie);
        void UnRegisterForDirtyRange([In] uint dwCookie);
    }
}

namespace SHDocVw
{
    /// <summary>
    /// Delegates for DWebBrowserEvents2 events, identified by type library id and name so they
    /// match the browser's own event types.
    /// </summary>
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_NewWindow2EventHandler")]
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel);
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_NewWindow3EventHandler")]
    public delegate void DWebBrowserEvents2_NewWindow3EventHandler([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_WindowSetHeightEventHandler")]
    public delegate void DWebBrowserEvents2_WindowSetHeightEventHandler([In] int Height);
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_WindowSetWidthEventHandler")]
    public delegate void DWebBrowserEvents2_WindowSetWidthEventHandler([In] int Width);

    /// <summary>
    /// Empty interfaces carry only the GUIDs of the browser object's interface chain.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
    public interface IWebBrowser
    {
    }
    [TypeIdentifier]
    [ComImport]
    [Guid("0002DF05-0000-0000-C000-000000000046")]
    public interface IWebBrowserApp : IWebBrowser
    {
    }
    [TypeIdentifier]
    [ComImport]
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface InternetExplorer : IWebBrowser2
    {
    }
    /// <summary>
    /// Accessors and Navigate2 are bound by their DispId values; Navigate2 takes the URL and the
    /// optional flags, target frame, post data and headers by reference as VARIANTs.
    /// </summary>
    [DefaultMember("Name")]
    [TypeIdentifier]
    [ComImport]
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser
    {
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)][DispId(200)] get; }
        object Document { [DispId(203)][return: MarshalAs(UnmanagedType.IDispatch)] get; }

        int Width { [DispId(208)] get; [DispId(208)] [param: In] set; }
        [DispId(209)]
        int Height { get; [param: In] [DispId(209)] set; }
        [DispId(-515)]
        int HWND { get; }
        [DispId(500)]
        void Navigate2([In][MarshalAs(UnmanagedType.Struct)] ref object URL, [In][MarshalAs(UnmanagedType.Struct)][Optional] ref object Flags, [In][MarshalAs(UnmanagedType.Struct)][Optional] ref object TargetFrameName, [In][MarshalAs(UnmanagedType.Struct)][Optional] ref object PostData, [In][MarshalAs(UnmanagedType.Struct)][Optional] ref object Headers);
        [DispId(552)]
        bool RegisterAsBrowser { get; [param: In] [DispId(552)] set; }
    }


}
