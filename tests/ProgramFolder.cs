using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using talsaVia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The programs read their files from Application.StartupPath, the test output folder that
    /// holds them; each test gets back the settings files as they were.
    /// </summary>
    public class ProgramFolder : IDisposable
    {
        public static readonly string Dir = Application.StartupPath;
        public static readonly string ConfigFile = Dir + "\\Configurable.xml";
        public static readonly string UpdateInfoFile = Dir + "\\update\\UpdateInfo.xml";
        private readonly string config = File.ReadAllText(ConfigFile);
        private readonly string updateInfo = File.ReadAllText(UpdateInfoFile);

        public virtual void Dispose()
        {
            File.WriteAllText(ConfigFile, config);
            File.WriteAllText(UpdateInfoFile, updateInfo);
        }

        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Opens the main window as Program does, with an update server folder that holds the same
        /// version, and runs this thread's messages until the window's silent update check is done.
        /// </summary>
        public static frmCloudClient OpenMainWindow()
        {
            UpdateTests.WriteUpdateInfo(UpdateInfoFile, NewTempDir(), "1.0.0", "1.0.0");
            talsaVia.BaseMethodClass.UpdateVersion = null;
            frmCloudClient form = new frmCloudClient();
            FieldInfo checking = typeof(AutoUpdated).GetField("PStartU", BindingFlags.NonPublic | BindingFlags.Static);
            WaitFor(delegate { return talsaVia.BaseMethodClass.UpdateVersion != null && !(bool)checking.GetValue(null); });
            return form;
        }

        private static readonly Lazy<string> portal = new Lazy<string>(delegate
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string port = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
            free.Stop();
            new Thread(delegate() { PortalStub.Program.Main(new[] { port }); }) { IsBackground = true }.Start();
            string url = "http://127.0.0.1:" + port;
            WaitFor(delegate { try { new WebClient().DownloadString(url + "/"); return true; } catch { return false; } });
            return url;
        });

        /// <summary>
        /// The portal stand-in of stubs/portal, started once on a free port.
        /// </summary>
        public static string PortalUrl { get { return portal.Value; } }
    }
}
