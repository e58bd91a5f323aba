/*
 * Reads and writes program settings kept in Configurable.xml in the startup folder, with every
 * value stored as Base64 AES-256 ciphertext from cs_aes using the same password. Each static
 * method checks that the file exists, loads the whole document fresh, edits or reads fixed nodes
 * under configRoot, and saves the whole document for writes. Reads decrypt into the shared
 * publicDataArea state, substituting defaults for blank nodes. Results are 1 for success, 0 after
 * an exception and -1 when the file is absent, or the matching OperatorStatus values.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace talsaVia
{
    class cs_xml_op
    {
        public cs_xml_op()
        {

        }


        #region 写入配置文件

        /// <summary>
        /// Encrypts sixteen baseConfig fields of configValue into existing nodes under
        /// configRoot/baseConfig and saves the file. MemoryClear, MemoryAlarmValue and loginAccount
        /// are not written here; editMemeryClearFlag and setLoginUid handle those nodes.
        /// </summary>
        public static int editConfig(publicDataArea.BASECONFIG configValue)
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                // A null resolver stops Load from fetching any external DTD or entity the file
                // refers to; every method in this file sets it.
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);

                    // SelectSingleNode returns null for a missing node, so a missing element
                    // throws here and the catch returns 0. All edits stay in memory until Save, so
                    // such a failure leaves the file on disk unchanged. An empty field still
                    // becomes non-empty ciphertext: one padded block, 24 Base64 characters.
                    myxd.SelectSingleNode("configRoot/baseConfig/wanLoginUrl", mg).InnerText = aes.Encrypt(configValue.wanLoginUrl, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/lanLoginUrl", mg).InnerText = aes.Encrypt(configValue.lanLoginUrl, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/tThresholds", mg).InnerText = aes.Encrypt(configValue.tThresholds, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/Https", mg).InnerText = aes.Encrypt(configValue.Https, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/accessMode", mg).InnerText = aes.Encrypt(configValue.accessMode, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/autoCheck", mg).InnerText = aes.Encrypt(configValue.autoCheck, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/isBorderStyle", mg).InnerText = aes.Encrypt(configValue.isBorderStyle, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/NavigationSound", mg).InnerText = aes.Encrypt(configValue.NavigationSound, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/LoginSound", mg).InnerText = aes.Encrypt(configValue.LoginSound, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/JSErr", mg).InnerText = aes.Encrypt(configValue.JSErr, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/sTitle", mg).InnerText = aes.Encrypt(configValue.sTitle, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/IERegVersion", mg).InnerText = aes.Encrypt(configValue.IERegVersion, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/codePage", mg).InnerText = aes.Encrypt(configValue.codePage, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/cacheDisable", mg).InnerText = aes.Encrypt(configValue.cacheDisable, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/iniWinHeight", mg).InnerText = aes.Encrypt(configValue.iniWinHeight, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/initWinWidth", mg).InnerText = aes.Encrypt(configValue.initWinWidth, "", 256);

                    // 保存
                    myxd.Save(Application.StartupPath + "\\Configurable.xml");
                    // 1 is returned only after Save completes.
                    return 1;
                }
                catch
                {
                    // Exceptions are swallowed here without a message, unlike readConfig.
                    return 0;
                }
            }
            else return -1;
        }
        #endregion

        #region 读取配置文件

        /// <summary>
        /// Loads and decrypts the settings into publicDataArea.baseConfig, using a default when a
        /// node's text is blank or whitespace. Fields are assigned one at a time. An exception
        /// partway through leaves the earlier fields updated and the later ones unchanged, then
        /// shows a message box and returns 0.
        /// </summary>
        public static int readConfig()
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);

                    // Each line reads the node twice, once to test for blank text and once to
                    // decrypt it. A missing node throws NullReferenceException and ends the read
                    // at that field.
                    publicDataArea.baseConfig.wanLoginUrl = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/wanLoginUrl", mg).InnerText) ? "" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/wanLoginUrl", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.lanLoginUrl = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/lanLoginUrl", mg).InnerText) ? "" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/lanLoginUrl", mg).InnerText, "", 256);
                    // Defaults are strings: tThresholds falls back to "100000" and Https to "200".
                    publicDataArea.baseConfig.tThresholds = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/tThresholds", mg).InnerText) ? "100000" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/tThresholds", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.Https = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/Https", mg).InnerText) ? "200" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/Https", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.accessMode = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/accessMode", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/accessMode", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.autoCheck = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/autoCheck", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/autoCheck", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.isBorderStyle = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/isBorderStyle", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/isBorderStyle", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.IERegVersion = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/IERegVersion", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/IERegVersion", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.codePage = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/codePage", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/codePage", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.cacheDisable = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/cacheDisable", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/cacheDisable", mg).InnerText, "", 256);
                    
                    // The window size defaults are 600 high and 400 wide.
                    publicDataArea.baseConfig.iniWinHeight = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/iniWinHeight", mg).InnerText) ? "600" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/iniWinHeight", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.initWinWidth = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/initWinWidth", mg).InnerText) ? "400" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/initWinWidth", mg).InnerText, "", 256);
                    // The integer sizes come from the strings just read. A non-numeric value makes
                    // Convert.ToInt32 throw FormatException, so MemoryClear and every field after
                    // it are left unloaded.
                    publicDataArea.baseConfig.WinHeight = Convert.ToInt32(publicDataArea.baseConfig.iniWinHeight);
                    publicDataArea.baseConfig.WinWidth = Convert.ToInt32(publicDataArea.baseConfig.initWinWidth);

                    // In this method MemoryClear defaults to "1" and MemoryAlarmValue to "30";
                    // both nodes are written by editMemeryClearFlag.
                    publicDataArea.baseConfig.MemoryClear = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/MemoryClear", mg).InnerText) ? "1" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/MemoryClear", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.MemoryAlarmValue = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/MemoryAlarmValue", mg).InnerText) ? "30" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/MemoryAlarmValue", mg).InnerText, "", 256);

                    // 读取后处理项目
                    publicDataArea.baseConfig.JSErr = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/JSErr", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/JSErr", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.sTitle = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/sTitle", mg).InnerText) ? "" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/sTitle", mg).InnerText, "", 256);

                    publicDataArea.baseConfig.NavigationSound = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/NavigationSound", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/NavigationSound", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.LoginSound = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/LoginSound", mg).InnerText) ? "1" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/LoginSound", mg).InnerText, "", 256);

                    // If IERegVersion does not parse as an integer, currentSimulationIEVersion
                    // keeps its previous value.
                    int versionOffset = -1;
                    if (int.TryParse(publicDataArea.baseConfig.IERegVersion, out versionOffset) )
                    {
                        try
                        {
                            // When the system IE major version is above 6, the stored number
                            // indexes IEVersionData directly, e.g. "2" selects entry 2 and keeps
                            // its text before the first '|'. Otherwise, or when the index is
                            // negative or past the end, entry 0 is used through the inner catch.
                            if( publicDataArea.CurrentSystemIEMajor > 6 )
                                publicDataArea.currentSimulationIEVersion = publicDataArea.IEVersionData[versionOffset].Split('|')[0];
                            else                            
                                publicDataArea.currentSimulationIEVersion = publicDataArea.IEVersionData[0].Split('|')[0];
                        }
                        catch
                        {
                            // If entry 0 itself fails, the exception reaches the outer catch and
                            // the method returns 0.
                            publicDataArea.currentSimulationIEVersion = publicDataArea.IEVersionData[0].Split('|')[0];
                        }
                    }
                    // 1 is returned even when IERegVersion did not parse.
                    return 1;

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return 0;
                }
            }
            else return -1;
        }
        #endregion

        #region 读取配置文件帐号 每次登录都刷新配置
        /// <summary>
        /// Refreshes publicDataArea.loginAccount from the loginAccount node, where blank text gives
        /// an empty account. Returns 1, 0 after showing the error, or -1 when there is no file.
        /// </summary>
        public static int getLoginUid()
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);

                    publicDataArea.loginAccount = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/loginAccount", mg).InnerText) ? "" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/loginAccount", mg).InnerText, "", 256);
                    return 1;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return 0;
                }
            }
            else return -1;
        }

        /// <summary>
        /// Stores Account encrypted in the loginAccount node and saves the file; getLoginUid reads
        /// it back. A null Account makes Encoding.GetBytes throw, and the silent catch turns that
        /// into 0.
        /// </summary>
        public static int setLoginUid(string Account)
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);

                    myxd.SelectSingleNode("configRoot/baseConfig/loginAccount", mg).InnerText = aes.Encrypt(Account, "", 256);

                    myxd.Save(Application.StartupPath + "\\Configurable.xml");
                    return 1;
                }
                catch
                {
                    return 0;
                }
            }
            else return -1;
        } 

        #endregion

        #region 大小卡的管理路径配置

        /// <summary>
        /// Reads or writes one node under configRoot/fileDownLoadMgr named by XPath. With isRead
        /// false, value is encrypted into the node and the file is saved. With isRead true, value
        /// is replaced by the decrypted text, or by an empty string when the node is blank. The ref
        /// parameter serves both directions, and results are OperatorStatus OK, ERROR or NOFILE.
        /// </summary>
        public static publicDataArea.OperatorStatus editFileSafePathSet(string XPath, ref string value, bool isRead)
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);
                    if (!isRead)
                    {
                        // XPath is joined as given, so it can name a deeper path. A node that does
                        // not exist throws, which gives ERROR and a message box.
                        myxd.SelectSingleNode("configRoot/fileDownLoadMgr/" + XPath, mg).InnerText = aes.Encrypt(value, "", 256);
                        // 保存
                        myxd.Save(Application.StartupPath + "\\Configurable.xml");
                    }
                    else
                    {
                        // If the read fails, value keeps whatever the caller passed in.
                        value = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/fileDownLoadMgr/" + XPath, mg).InnerText) ? "" : aes.Decrypt(myxd.SelectSingleNode("configRoot/fileDownLoadMgr/" + XPath, mg).InnerText, "", 256);
                    }
                    return publicDataArea.OperatorStatus.OK;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return publicDataArea.OperatorStatus.ERROR;
                }
            }
            else return publicDataArea.OperatorStatus.NOFILE;
        }
        #endregion


        #region 被动式内存清理阈值配置

        /// <summary>
        /// Writes flag to MemoryClear and value to MemoryAlarmValue, both encrypted. Both nodes
        /// must exist before Save runs, so a missing one leaves the file unchanged. Returns 1, 0
        /// after a message box, or -1.
        /// </summary>
        public static int editMemeryClearFlag(string flag, string value)
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);
                    myxd.SelectSingleNode("configRoot/baseConfig/MemoryClear", mg).InnerText = aes.Encrypt(flag, "", 256);
                    myxd.SelectSingleNode("configRoot/baseConfig/MemoryAlarmValue", mg).InnerText = aes.Encrypt(value, "", 256);
                    // 保存
                    myxd.Save(Application.StartupPath + "\\Configurable.xml");
                    
                    return 1;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return 0;
                }
            }
            else return -1;
        }


        /// <summary>
        /// Reloads only MemoryClear and MemoryAlarmValue into baseConfig and leaves the other
        /// fields alone. Blank nodes give "0" and "30", and errors return 0 with no message.
        /// </summary>
        public static int readMemeryClearFlag()
        {
            // 首先判断是不是存在 配置文件
            if (File.Exists(Application.StartupPath + "\\Configurable.xml"))
            {
                cs_aes aes = new cs_aes();
                // 打开XML文件
                XmlDocument myxd = new XmlDocument();
                myxd.XmlResolver = null;
                try
                {
                    myxd.Load(Application.StartupPath + "\\Configurable.xml");
                    XmlNamespaceManager mg = new XmlNamespaceManager(myxd.NameTable);
                    publicDataArea.baseConfig.MemoryClear = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/MemoryClear", mg).InnerText) ? "0" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/MemoryClear", mg).InnerText, "", 256);
                    publicDataArea.baseConfig.MemoryAlarmValue = string.IsNullOrWhiteSpace(myxd.SelectSingleNode("configRoot/baseConfig/MemoryAlarmValue", mg).InnerText) ? "30" : aes.Decrypt(myxd.SelectSingleNode("configRoot/baseConfig/MemoryAlarmValue", mg).InnerText, "", 256);
                    return 1;
                }
                catch
                {
                    return 0;
                }
            }
            else return -1;
        }
        #endregion
    }
}
