/*
 * Holds the client's shared static state: the settings that cs_xml_op reads and writes, the
 * browser emulation table and versions, the current login, and the portal URL parts that the main
 * window's constructor fills in. Nothing here is synchronized.
 */
namespace talsaVia
{
    /// <summary>
    /// 公共数据区：配置、登录与浏览器版本信息
    /// </summary>
    public class publicDataArea
    {
        public enum OperatorStatus
        {
            OK,
            ERROR,
            NOFILE
        }

        /// <summary>
        /// 基础配置，由cs_xml_op读写Configurable.xml
        /// </summary>
        public struct BASECONFIG
        {
            public string wanLoginUrl;
            public string lanLoginUrl;
            public string tThresholds;
            public string Https;
            public string accessMode;
            public string autoCheck;
            public string isBorderStyle;
            public string NavigationSound;
            public string LoginSound;
            public string JSErr;
            public string sTitle;
            public string IERegVersion;
            public string codePage;
            public string cacheDisable;
            public string iniWinHeight;
            public string initWinWidth;
            public string MemoryClear;
            public string MemoryAlarmValue;
            /// <summary>
            /// Filled from the iniWinHeight and initWinWidth strings when the settings are read (a
            /// saved "500" reads back as 500). The main window sizes itself from these fields.
            /// </summary>
            public int WinHeight;
            public int WinWidth;
        }

        /// <summary>
        /// A struct, so assigning it elsewhere makes a copy, and changes to that copy do not reach
        /// this field.
        /// </summary>
        public static BASECONFIG baseConfig;

        /// <summary>
        /// 浏览器版本：名称|注册表仿真值，配置项IERegVersion为其序号
        /// </summary>
        public static string[] IEVersionData = { "IE7|7000", "IE8|8000", "IE9|9000", "IE10|10000", "IE11|11000" };
        /// <summary>
        /// Tests set this before cs_xml_op.readConfig; with it at 8 and IERegVersion "1",
        /// currentSimulationIEVersion comes out IE8.
        /// </summary>
        public static int CurrentSystemIEMajor;
        public static string currentOSIEVersion;
        public static string currentSimulationIEVersion;

        public static string LoginIP;
        public static string loginUID;
        public static string loginAccount;
        /// <summary>
        /// Set again on each completed page from whether the desktop session cookie is present.
        /// </summary>
        public static bool loginFlag = false;
        public static LoginUserInfo dataInfo;

        /// <summary>
        /// 登录地址的协议、主机与端口，用于Cookie及用户信息、注销请求
        /// </summary>
        public static string urlSchema;
        public static string cookieDomain;
        public static int urlPort;
    }
}
