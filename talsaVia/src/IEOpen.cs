/*
 * Opens a URL in a browser by one of three routes: automating a new Internet Explorer COM
 * instance, handing the URL to the shell for the default browser, or starting iexplore.exe with
 * the URL as its argument. The user32 imports bring the IE window to the front.
 */
using System;
using System.Runtime.InteropServices;
using SHDocVw;

namespace talsaVia
{
    class IEOpen
    {

        private const int SW_HIDE = 0;
        private const int SW_NORMAL = 1;
        private const int SW_MAXIMIZE = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_SHOW = 5;
        private const int SW_MINIMIZE = 6;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);


        public object COMCreateObject(string sProgID)
        {
            // Returns null when the ProgID is not registered, so callers can test the result
            // before casting it.
            Type oType = Type.GetTypeFromProgID(sProgID);
            if (oType != null)
                return Activator.CreateInstance(oType);
            else
                return null;
        }


        public bool IEOpenOnURL(string sURL)
        {
            InternetExplorer IE = (InternetExplorer)COMCreateObject("InternetExplorer.Application");
            if (IE != null)
            {
                object o = string.Empty;
                object url = sURL;
                // The new IE window is maximized and brought to the foreground before navigation.
                // The empty-string objects fill Navigate2's optional flags, target frame, post
                // data and headers. The method returns true whether or not IE was created.
                ShowWindow((IntPtr)IE.HWND, SW_MAXIMIZE);
                SetForegroundWindow((IntPtr)IE.HWND);
                IE.Navigate2(ref url, ref o, ref o, ref o, ref o);
            }
            return true;
        }

        public static void DefaultBrowserOpen(string sURL)
        {
            // 调用浏览器打开
            System.Diagnostics.Process.Start(sURL);
        }

        public static void ProcessIEOpen(string sURL)
        {
            // 调用浏览器打开
            System.Diagnostics.Process.Start("iexplore.exe",sURL);
        }
    }
}
