/*
 * Tests the client's settings file, settings form, trusted-site registry entries, main window,
 * update check and installer run. ProgramFolder supplies the settings and update files, temp
 * folders, WaitFor and OpenMainWindow. Because publicDataArea is static, tests assign or clear
 * baseConfig themselves before reading it.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using talsaVia;
using Xunit;

namespace Tests
{
    public class ClientTests : ProgramFolder
    {
        /// <summary>
        /// Returns a full set of string settings with accessMode "0", so url, as lanLoginUrl, is
        /// the address the window would use. MemoryClear, MemoryAlarmValue, WinHeight and WinWidth
        /// are left unset.
        /// </summary>
        private static publicDataArea.BASECONFIG Settings(string url)
        {
            publicDataArea.BASECONFIG config = new publicDataArea.BASECONFIG
            {
                wanLoginUrl = "http://portal.example.org/", lanLoginUrl = url, tThresholds = "3000", Https = "200", accessMode = "0",
                autoCheck = "False", isBorderStyle = "1", NavigationSound = "0", LoginSound = "1", JSErr = "0", sTitle = "办公客户端",
                IERegVersion = "1", codePage = "0", cacheDisable = "0", iniWinHeight = "500", initWinWidth = "700"
            };
            return config;
        }

        [Fact]
        public void ShippedSettingsReadWithTheirDefaults()
        {
            // Set before readConfig, which uses it together with IERegVersion to choose the
            // emulated browser; the shipped file then gives IE7.
            publicDataArea.CurrentSystemIEMajor = 8;
            Assert.Equal(1, cs_xml_op.readConfig());
            Assert.Equal("False", publicDataArea.baseConfig.autoCheck);
            Assert.Equal("", publicDataArea.baseConfig.lanLoginUrl);
            Assert.Equal(600, publicDataArea.baseConfig.WinHeight);
            Assert.Equal(400, publicDataArea.baseConfig.WinWidth);
            Assert.Equal("IE7", publicDataArea.currentSimulationIEVersion);
        }

        [Fact]
        public void SavedSettingsAreReadBack()
        {
            // Same order as frmConfig.SaveConfig: the main settings first, then the memory flag
            // and threshold.
            Assert.Equal(1, cs_xml_op.editConfig(Settings("http://10.1.2.3:8080/login")));
            Assert.Equal(1, cs_xml_op.editMemeryClearFlag("0", "50"));
            publicDataArea.CurrentSystemIEMajor = 8;
            // Cleared so the asserts below can pass only on values read from the file.
            publicDataArea.baseConfig = new publicDataArea.BASECONFIG();

            Assert.Equal(1, cs_xml_op.readConfig());
            Assert.Equal("http://10.1.2.3:8080/login", publicDataArea.baseConfig.lanLoginUrl);
            Assert.Equal("办公客户端", publicDataArea.baseConfig.sTitle);
            Assert.Equal(500, publicDataArea.baseConfig.WinHeight);
            Assert.Equal(700, publicDataArea.baseConfig.WinWidth);
            Assert.Equal("50", publicDataArea.baseConfig.MemoryAlarmValue);
            Assert.Equal("IE8", publicDataArea.currentSimulationIEVersion);
            // The LAN address reads back intact, yet it must not appear as plain text in the file.
            Assert.DoesNotContain("10.1.2.3", File.ReadAllText(ConfigFile));
        }

        [Fact]
        public void MissingSettingsFileGivesMinusOne()
        {
            // Reading, saving and storing the login account each report -1 when the file is
            // missing.
            File.Delete(ConfigFile);
            Assert.Equal(-1, cs_xml_op.readConfig());
            Assert.Equal(-1, cs_xml_op.editConfig(Settings("")));
            Assert.Equal(-1, cs_xml_op.setLoginUid("zhangsan"));
        }

        [Fact]
        public void LoginAccountIsKeptInTheSettings()
        {
            Assert.Equal(1, cs_xml_op.setLoginUid("zhangsan"));
            // Cleared so the value asserted next must come from the file.
            publicDataArea.loginAccount = null;
            Assert.Equal(1, cs_xml_op.getLoginUid());
            Assert.Equal("zhangsan", publicDataArea.loginAccount);
        }

        [Fact]
        public void SettingsFormSavesWhatItShows()
        {
            publicDataArea.baseConfig = Settings("http://10.1.2.3/");
            // Set because SaveConfig also writes these through editMemeryClearFlag.
            publicDataArea.baseConfig.MemoryClear = "1";
            publicDataArea.baseConfig.MemoryAlarmValue = "80";
            using (frmConfig form = new frmConfig())
            {
                // searchAllChildren is true because the inputs sit inside the form's
                // TableLayoutPanel, not directly on the form.
                form.Controls.Find("sTitle", true)[0].Text = "新标题";
                ((CheckBox)form.Controls.Find("autoCheck", true)[0]).Checked = true;
                // Calling SaveConfig directly avoids the message boxes in btnSave_Click.
                Assert.Equal(1, form.SaveConfig());
            }
            publicDataArea.baseConfig = new publicDataArea.BASECONFIG();
            Assert.Equal(1, cs_xml_op.readConfig());
            Assert.Equal("新标题", publicDataArea.baseConfig.sTitle);
            Assert.Equal("True", publicDataArea.baseConfig.autoCheck);
            // lanLoginUrl was not touched in the form, so this shows that untouched fields
            // round-trip too.
            Assert.Equal("http://10.1.2.3/", publicDataArea.baseConfig.lanLoginUrl);
            Assert.Equal("80", publicDataArea.baseConfig.MemoryAlarmValue);
        }

        [Fact]
        public void IsValidIPGivesTheHostOnlyWhenItIsAnIPAddress()
        {
            Assert.Equal("10.1.2.3", URLSecurityZoneAPI.isValidIP("http://10.1.2.3:8080/login"));
            Assert.Equal("", URLSecurityZoneAPI.isValidIP("http://portal.example.org/login"));
            Assert.Equal("", URLSecurityZoneAPI.isValidIP(""));
        }

        [Fact]
        public void SetZoneMapIpPutsTheIPIntoOneTrustedRange()
        {
            const string ranges = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Ranges";
            // Next(256) gives 0 to 255, so the address is one of 256 in 10.250.x.7, which makes a
            // clash with a range left by another run unlikely.
            string ip = "10.250." + new System.Random().Next(256) + ".7";
            Assert.True(URLSecurityZoneAPI.SetZoneMapIp(ip, false));
            // The second call, for https, must land on the range created by the first.
            Assert.True(URLSecurityZoneAPI.SetZoneMapIp(ip, true));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ranges, true))
            {
                string found = null;
                foreach (string name in key.GetSubKeyNames())
                {
                    using (RegistryKey range = key.OpenSubKey(name))
                    {
                        if (ip.Equals(range.GetValue(":Range")))
                        {
                            // Fails if a second range holds the same address.
                            Assert.Null(found);
                            found = name;
                            // DWORD values come back as a boxed int, so they compare equal to the
                            // int 2.
                            Assert.Equal(2, range.GetValue("http"));
                            Assert.Equal(2, range.GetValue("https"));
                        }
                    }
                }
                Assert.NotNull(found);
                // Removes the range this test created.
                key.DeleteSubKeyTree(found);
            }
        }

        [Fact]
        public void MainWindowTakesItsSettingsAndChecksForUpdatesSilently()
        {
            publicDataArea.baseConfig = Settings("https://10.1.2.3:8443/portal/");
            // Set directly because the window sizes itself from the integer fields, not from the
            // strings.
            publicDataArea.baseConfig.WinHeight = 500;
            publicDataArea.baseConfig.WinWidth = 700;
            using (frmCloudClient form = OpenMainWindow())
            {
                Assert.Equal("1.0.0", talsaVia.BaseMethodClass.UpdateVersion);
                Assert.False(talsaVia.BaseMethodClass.UpdateTag);
                Assert.Same(form, frmCloudClient.mainDesktopForm);
                Assert.Equal("办公客户端", form.Text);
                Assert.Equal("办公客户端", form.mainDesktopNotifyIcon.Text);
                Assert.Equal(700, form.Width);
                Assert.Equal(500, form.Height);
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                Assert.Equal(DockStyle.Fill, form.WB_Container.Dock);
                form.mainDesktopNotifyIcon.Visible = false;
            }
            // Checked after disposal, because these statics outlive the window.
            Assert.Equal("https", publicDataArea.urlSchema);
            Assert.Equal("10.1.2.3", publicDataArea.cookieDomain);
            Assert.Equal(8443, publicDataArea.urlPort);
        }

        [Fact]
        public void UpdateCheckComparesVersionsByTheirNumbers()
        {
            string server = NewTempDir();
            // A string comparison would rank "1.9.0" above "1.10.0" because '9' sorts after '1';
            // compared by numbers, 1.10.0 is higher. The expected result for this pair is 0.
            UpdateTests.WriteUpdateInfo(UpdateInfoFile, server, "1.9.0", "1.10.0");
            // 99 is a marker the check is expected to overwrite, which tells WaitFor when the
            // check has finished.
            AutoUpdated.resultUpdateCheck = 99;
            new AutoUpdated().hasUpdatedInfo();
            WaitFor(delegate { return AutoUpdated.resultUpdateCheck != 99; });
            Assert.Equal(0, AutoUpdated.resultUpdateCheck);
        }

        [Fact]
        public void InstallerRunEndsWhenTheCommandWritesMuchOutput()
        {
            string script = Path.Combine(NewTempDir(), "installer.sh");
            // The script writes 200,000 bytes to standard output and another 200,000 to standard
            // error, and the run must still end within ten seconds. The use of chmod and /bin/sh
            // means this test needs a Unix-like system.
            File.WriteAllText(script, "#!/bin/sh\nhead -c 200000 /dev/zero\nhead -c 200000 /dev/zero >&2\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            System.Threading.Thread run = new System.Threading.Thread(delegate() { new AutoUpdated().run(script); }) { IsBackground = true };
            run.Start();
            // Join returns false if run has not returned after 10,000 ms.
            Assert.True(run.Join(10000));
        }
    }
}
