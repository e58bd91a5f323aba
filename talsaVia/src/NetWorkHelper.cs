/*
 * Collects identifying details of the local Windows machine: IPv4 addresses through DNS, MAC
 * addresses through an ARP request or the native adapter list, and volume, disk and processor
 * serials through WMI. GetAdapters walks the unmanaged linked list of IP_ADAPTER_INFO records that
 * GetAdaptersInfo fills, keeps Ethernet, PPP and 802.11 adapters, and stores them in the shared
 * static HostNetworkCardInfo dictionary. GetHardDiskID likewise caches its result in the static
 * FirstHardDiskSID. These statics stay empty until those two methods have run, so code that reads
 * them depends on that call order. Most methods swallow exceptions and fall back to an empty or
 * placeholder value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Management;

namespace talsaVia
{
    class NetWorkHelper
    {    
        /// <summary>
        /// Filled by GetAdapters with one record per kept adapter, keyed by the adapter's Index as
        /// decimal text. It starts empty and is never cleared, so an adapter that has disappeared
        /// keeps its entry from an earlier call.
        /// </summary>
        public static Dictionary<string, HOST_NETWORK_INFO> HostNetworkCardInfo = new Dictionary<string, HOST_NETWORK_INFO>();          

        public static string MachineName = System.Environment.MachineName;
        /// <summary>
        /// Stays empty until GetHardDiskID runs. It then holds the trimmed first physical-media
        /// serial, or null when WMI returns no rows, or empty when the query throws.
        /// </summary>
        public static string FirstHardDiskSID = string.Empty;

        /// <summary>
        /// 通过IP参数得到MAC
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="host"></param>
        /// <param name="mac"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport("Iphlpapi.dll", EntryPoint = "SendARP")]
        static extern int SendARP(Int32 dest, Int32 host, ref Int64 mac, ref Int32 length);
        /// <summary>
        /// inet_addr turns dotted IPv4 text into the 32-bit network-byte-order value that SendARP
        /// takes as its destination.
        /// </summary>
        [DllImport("Ws2_32.dll", EntryPoint = "inet_addr")]
        static extern Int32 inet_addr(string ip);

        /// <summary>
        /// Fills the buffer with a chain of IP_ADAPTER_INFO records. When the buffer is too small
        /// it returns ERROR_BUFFER_OVERFLOW and writes the required byte count back through
        /// pBufOutLen.
        /// </summary>
        [DllImport("Iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        public static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref Int64 pBufOutLen);
        /// <summary>
        /// These lengths fix the layout of IP_ADAPTER_INFO below, where the name and description
        /// buffers are each length plus 4. Changing any of them shifts every later field and
        /// corrupts what PtrToStructure reads.
        /// </summary>
        private const int MAX_ADAPTER_DESCRIPTION_LENGTH = 128;
        /// <summary>
        /// The status GetAdaptersInfo returns for a too-small buffer. Both adapter readers treat it
        /// as the signal to grow the buffer once and call again.
        /// </summary>
        private const int ERROR_BUFFER_OVERFLOW = 111;
        private const int MAX_ADAPTER_NAME_LENGTH = 256;
        private const int MAX_ADAPTER_ADDRESS_LENGTH = 8;
        /// <summary>
        /// These are the values compared against IP_ADAPTER_INFO.Type. They are the standard IANA
        /// interface-type numbers, and the switches in both adapter readers turn them into display
        /// text.
        /// </summary>
        const int MIB_IF_TYPE_OTHER = 1; // Some other 
        const int MIB_IF_TYPE_ETHERNET = 6; // An Ethernet adapter 
        const int MIB_IF_TYPE_TOKENRING = 9; // A Token Ring adapter 
        const int MIB_IF_TYPE_FDDI = 15; // An FDDI adapter 
        const int MIB_IF_TYPE_PPP = 23; // A PPP adapter 
        const int MIB_IF_TYPE_LOOPBACK = 24; // A Loopback adapter 
        const int MIB_IF_TYPE_SLIP = 28; // A SLIP adapter 
        const int MIB_IF_TYPE_ATM = 37; // An ATM adapter 
        const int MIB_IF_TYPE_IEEE_802_11 = 71;  //Wireless Network Interface Card
        const int MIB_IF_TYPE_TUNNEL = 131; // Used for IPv6 "close encounters of the 4th kind". 
        const int MIB_IF_TYPE_IEEE_1394_FIREWIRE = 144; //IEEE 1394 (Firewire) 

        /// <summary>
        ///  通过IP.net地址获得本机IPv4的地址
        /// </summary>
        /// <param name="HostName"></param>
        /// <returns></returns>
        public static string DoGetHostIpV4(string HostName)
        {
            System.Net.IPHostEntry hostEntry;
            string localhost4 = string.Empty;
            // DNS failures are not caught here, so they propagate to the caller, unlike the
            // parameterless overload.
            hostEntry = System.Net.Dns.GetHostEntry(HostName);
            foreach (System.Net.IPAddress i in hostEntry.AddressList)
            {
                if (i.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    localhost4 = i.ToString();
                    break;
                }
            }
            return localhost4;
        }


        /// <summary>
        /// Runs the same first-IPv4 search on the local host's own name, and any exception leaves
        /// the result empty. Program stores this value as the login IP.
        /// </summary>
        public static string DoGetHostIpV4()
        {
            System.Net.IPHostEntry hostEntry;
            string localhost4 = string.Empty;
            try
            {
                hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());

                foreach (System.Net.IPAddress i in hostEntry.AddressList)
                {
                    if (i.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        localhost4 = i.ToString();
                        break;
                    }
                }
            }
            catch
            {

            }
            return localhost4;

        }

        /// <summary>
        /// 得到主机名
        /// </summary>
        public string DoGetHostName()
        {
            // This is an instance method, unlike the rest of the class, so it needs a
            // NetWorkHelper object. A DNS failure gives the empty string.
            try
            {
                return Dns.GetHostName();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 得到C盘系列号
        /// </summary>
        /// <returns></returns>
        public static string DoGetHardDiskSID()
        {
            try
            {
                // Reads the volume serial of logical drive C: through WMI. This is the file-system
                // volume's number, not the physical-disk serial that GetHardDiskID returns.
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
                string hardDiskSID = disk.Properties["VolumeSerialNumber"].Value.ToString();
                return hardDiskSID.Trim();
            }
            catch
            {
                // Any failure, such as a missing C: drive or a null property value, gives this
                // fixed text rather than an empty string.
                return "uHnIk";
            }
          
        }


        /// <summary>
        /// 通过ARP协议得到Mac
        /// </summary>
        /// <param name="IP"></param>
        /// <returns></returns>
        public static  string GetMacByARP(string IP)
        {
            try
            {
                // Text that is not a dotted IPv4 address yields INADDR_NONE here rather than an
                // exception.
                Int32 ldest = inet_addr(IP);
                // SendARP's return code is ignored, so a macinfo still equal to zero is the only
                // sign of a failed lookup.
                Int64 macinfo = 0;
                // The buffer size in bytes on input; six bytes hold one MAC address.
                Int32 len = 6;
                try
                {
                    // A source address of 0 lets Windows pick the interface used to send the
                    // request.
                    SendARP(ldest, 0, ref macinfo, ref len);
                }
                catch
                {
                    return string.Empty;
                }

                // SendARP writes the MAC bytes into the low end of the little-endian Int64, so the
                // hex string holds the octets in reverse. For example, 00-1A-2B-3C-4D-5E is stored
                // as 0x5E4D3C2B1A00, giving "5e4d3c2b1a00", and the pairs are read back from the
                // end.
                // The leading zeros that Convert.ToString drops are put back, so a MAC whose last
                // octet is below 0x10 keeps its 12 digits; a failed ARP (0) still returns empty.
                string macAddress = macinfo == 0 ? "0" : System.Convert.ToString(macinfo, 16).PadLeft(12, '0');
                // The "0" from a failed lookup fails this length test and gives the empty string.
                if (macAddress.Length == 12)
                {
                    // Trace with macinfo 0x0A0B0C0D0E0F: the padded text is "0a0b0c0d0e0f", and
                    // reading pairs from offset 10 down to 0 gives 0F-0E-0D-0C-0B-0A.
                    return macAddress.Substring(10, 2).ToUpper() + "-" + macAddress.Substring(8, 2).ToUpper() + "-" + macAddress.Substring(6, 2).ToUpper() +
                           "-" + macAddress.Substring(4, 2).ToUpper() + "-" + macAddress.Substring(2, 2).ToUpper() + "-" + macAddress.Substring(0, 2).ToUpper();
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }


        }

        /// <summary>
        /// Holds one dotted IPv4 string in a fixed 16-character buffer: the longest such text is 15
        /// characters, plus the terminating NUL.
        /// </summary>
        public struct IP_ADDRESS_STRING
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Address;
        }

        /// <summary>
        /// One node of a native address list. Only the first node, embedded in the adapter record,
        /// is ever read; Next is not followed, so secondary addresses and gateways are not seen.
        /// </summary>
        public struct IP_ADDR_STRING
        {
            public IntPtr Next;
            public IP_ADDRESS_STRING IpAddress;
            public IP_ADDRESS_STRING IpMask;
            public Int32 Context;
        }

        /// <summary>
        /// Managed mirror of the native adapter record. Field order and sizes must match it
        /// exactly, because Marshal.PtrToStructure copies by layout. Next points to the following
        /// adapter and is IntPtr.Zero on the last one.
        /// </summary>
        public struct IP_ADAPTER_INFO
        {
            public IntPtr Next;
            public Int32 ComboIndex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADAPTER_NAME_LENGTH + 4)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADAPTER_DESCRIPTION_LENGTH + 4)]
            public string AdapterDescription;
            public UInt32 AddressLength;
            /// <summary>
            /// Only the first AddressLength bytes of this 8-byte array form the hardware address;
            /// Ethernet uses 6.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ADAPTER_ADDRESS_LENGTH)]
            public byte[] Address;
            public Int32 Index;
            public UInt32 Type;
            public UInt32 DhcpEnabled;
            public IntPtr CurrentIpAddress;
            public IP_ADDR_STRING IpAddressList;
            public IP_ADDR_STRING GatewayList;
            public IP_ADDR_STRING DhcpServer;
            /// <summary>
            /// By default a bool marshals as a 4-byte Win32 BOOL, which matches the size of the
            /// native field.
            /// </summary>
            public bool HaveWins;
            public IP_ADDR_STRING PrimaryWinsServer;
            public IP_ADDR_STRING SecondaryWinsServer;
            public Int32 LeaseObtained;
            public Int32 LeaseExpires;
        }


        /// <summary>
        /// Display-ready copy of one adapter as stored by GetAdapters. Any source text that is
        /// blank is stored as N/A, and PPP adapters always get N/A as their MAC.
        /// </summary>
        public struct HOST_NETWORK_INFO
        {
            public string AdapterType;
            public string AdapterName;
            public string AdapterDesc;
            public bool DhcpEnabled;
            public string DhcpServer_IpAddress;
            public string IpAddress;
            public string GatewayList_IpAddress;
            public string IpAddressList_IpMask;
            public string MacAddress;
        }

        /// <summary>
        /// 旧版，已不使用
        /// </summary>
        /// <returns></returns>
        public static void OldGetAdapters()
        {
            // Performs the same buffer-and-walk sequence as GetAdapters, with three differences.
            // It prints every adapter to the console. It raises a message box showing each
            // adapter's numeric type. It lets exceptions and a failed status escape to the caller.
            Int64 structSize = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            // Allocate Memory for Unmanaged structure
            IntPtr pArray = Marshal.AllocHGlobal(new IntPtr(structSize));
            //Get Info
            int ipStatus = GetAdaptersInfo(pArray, ref structSize);
            if (ipStatus == ERROR_BUFFER_OVERFLOW)
            {
                // Buffer Size was Too Small so we need to relocate
                pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(structSize));
                // Re-try to GetInfo
                ipStatus = GetAdaptersInfo(pArray, ref structSize);
            }
            if (ipStatus == 0)
            {
                IntPtr pEntry = pArray;
                do
                {
                    // Get Structure from returned pointer
                    IP_ADAPTER_INFO entry = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pEntry, typeof(IP_ADAPTER_INFO));
                    Console.WriteLine("\n");
                    Console.WriteLine("Index: {0}", entry.Index.ToString());
                    string strTemp = string.Empty;
                    System.Windows.Forms.MessageBox.Show(entry.Type.ToString());
                    switch (entry.Type)
                    {
                        case MIB_IF_TYPE_ETHERNET:
                            strTemp = "Ethernet";
                            break;
                        case MIB_IF_TYPE_TOKENRING:
                            strTemp = "Token Ring";
                            break;
                        case MIB_IF_TYPE_FDDI:
                            strTemp = "FDDI";
                            break;
                        case MIB_IF_TYPE_PPP:
                            strTemp = "PPP";
                            break;
                        case MIB_IF_TYPE_LOOPBACK:
                            strTemp = "Loopback";
                            break;
                        case MIB_IF_TYPE_SLIP:
                            strTemp = "Slip";
                            break;
                        case MIB_IF_TYPE_ATM:
                            strTemp = "ATM";
                            break;
                        case MIB_IF_TYPE_IEEE_802_11:
                            strTemp = "IEEE 802.11";
                            break;
                        case MIB_IF_TYPE_IEEE_1394_FIREWIRE:
                            strTemp = "IEEE 1394 (Firewire)";
                            break;
                        case MIB_IF_TYPE_TUNNEL:
                            strTemp = "Tunnel";
                            break;
                        default:
                            strTemp = "Other/Unknown";
                            break;
                    }

                    Console.WriteLine("Adapter Type: {0}", strTemp);
                    Console.WriteLine("Name: {0}", entry.AdapterName);
                    Console.WriteLine("Desc: {0}\n", entry.AdapterDescription);
                    Console.WriteLine("DHCP Enabled: {0}", (entry.DhcpEnabled == 1) ? "Yes" : "No");

                    if (entry.DhcpEnabled == 1)
                    {
                        Console.WriteLine("DHCP Server : {0}", entry.DhcpServer.IpAddress.Address);
                        // lease times are seconds since 1970-01-01
                        DateTime dt = new DateTime(1970, 1, 1).AddSeconds(entry.LeaseObtained).ToLocalTime();
                        Console.WriteLine("Lease Obtained: {0}", dt.ToString());
                        dt = new System.DateTime(1970, 1, 1).AddSeconds(entry.LeaseExpires).ToLocalTime();
                        Console.WriteLine("Lease Expires : {0}\n", dt.ToString());
                    }

                    Console.WriteLine("IP Address     : {0}", entry.IpAddressList.IpAddress.Address);
                    Console.WriteLine("Subnet Mask    : {0}", entry.IpAddressList.IpMask.Address);
                    Console.WriteLine("Default Gateway: {0}", entry.GatewayList.IpAddress.Address);
                    strTemp = string.Empty;
                    // Formats AddressLength bytes as upper-case hex pairs joined by dashes. The
                    // loop compares against the unsigned length, so a length of 0 prints an empty
                    // MAC.
                    for (int i = 0; i < entry.AddressLength; i++)
                    {
                        if (i == (entry.AddressLength - 1))
                        {
                            strTemp += string.Format("{0:X2}", entry.Address[i]);
                        }
                        else
                        {
                            strTemp += string.Format("{0:X2}-", entry.Address[i]);
                        }
                    }
                    Console.WriteLine("MAC1 Address    : {0}\n", strTemp);
                    Console.WriteLine("Has WINS: {0}", entry.HaveWins ? "Yes" : "No");
                    if (entry.HaveWins)
                    {
                        Console.WriteLine("Primary WINS Server  : {0}", entry.PrimaryWinsServer.IpAddress.Address);
                        Console.WriteLine("Secondary WINS Server: {0}", entry.SecondaryWinsServer.IpAddress.Address);
                    }
                    pEntry = entry.Next;
                } while (pEntry != IntPtr.Zero);

                Marshal.FreeHGlobal(pArray);
            }
            else
            {
                Marshal.FreeHGlobal(pArray);
                // The buffer is freed first, and the native status code is carried in the
                // exception message.
                throw new InvalidOperationException("GetAdaptersInfo failed: " + ipStatus);
            }
        }

        /// <summary>
        /// 获取网卡信息
        /// </summary>
        /// <returns></returns>
        public static void GetAdapters()
        {
            // Everything runs under one catch-all. An exception partway through the walk leaves
            // the dictionary with the entries stored so far and is reported nowhere.
            try
            {
                // Starts with room for exactly one record. With more adapters, GetAdaptersInfo
                // returns ERROR_BUFFER_OVERFLOW and sets structSize to the needed byte count.
                long structSize = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
                // Allocate Memory for Unmanaged structure
                IntPtr pArray = Marshal.AllocHGlobal(new IntPtr(structSize));
                //Get Info
                int ipStatus = GetAdaptersInfo(pArray, ref structSize);
                // Only one retry is made. Any other non-zero status skips the walk and only frees
                // the buffer.
                if (ipStatus == ERROR_BUFFER_OVERFLOW)
                {
                    // Buffer Size was Too Small so we need to relocate
                    pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(structSize));
                    // Re-try to GetInfo
                    ipStatus = GetAdaptersInfo(pArray, ref structSize);
                }
                // Status 0 means the buffer starts with the first record. Each record's Next then
                // leads to the following one until IntPtr.Zero.
                if (ipStatus == 0)
                {
                    IntPtr pEntry = pArray;
                    do
                    {
                        // Get Structure from returned pointer
                        IP_ADAPTER_INFO entry = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pEntry, typeof(IP_ADAPTER_INFO));
                        HOST_NETWORK_INFO host_network_info = new HOST_NETWORK_INFO();
                        string strTemp = string.Empty;
                        switch (entry.Type)
                        {
                            case MIB_IF_TYPE_ETHERNET:
                                strTemp = "Ethernet";
                                break;
                            case MIB_IF_TYPE_TOKENRING:
                                strTemp = "Token Ring";
                                break;
                            case MIB_IF_TYPE_FDDI:
                                strTemp = "FDDI";
                                break;
                            case MIB_IF_TYPE_PPP:
                                strTemp = "PPP";
                                break;
                            case MIB_IF_TYPE_LOOPBACK:
                                strTemp = "Loopback";
                                break;
                            case MIB_IF_TYPE_SLIP:
                                strTemp = "Slip";
                                break;
                            case MIB_IF_TYPE_ATM:
                                strTemp = "ATM";
                                break;
                            case MIB_IF_TYPE_IEEE_802_11:
                                strTemp = "IEEE 802.11";
                                break;
                            case MIB_IF_TYPE_IEEE_1394_FIREWIRE:
                                strTemp = "IEEE 1394 (Firewire)";
                                break;
                            case MIB_IF_TYPE_TUNNEL:
                                strTemp = "Tunnel";
                                break;
                            default:
                                strTemp = "Other/Unknown";
                                break;
                        }
                        // Only these three types are stored. Loopback, tunnel and all other kinds
                        // are stepped past without an entry.
                        if (entry.Type == MIB_IF_TYPE_ETHERNET || entry.Type == MIB_IF_TYPE_PPP || entry.Type == MIB_IF_TYPE_IEEE_802_11)
                        {
                            host_network_info.AdapterType = strTemp;
                            host_network_info.AdapterName = string.IsNullOrWhiteSpace(entry.AdapterName) ? "N/A" : entry.AdapterName;                                                                                  
                            host_network_info.AdapterDesc = string.IsNullOrWhiteSpace(entry.AdapterDescription) ? "N/A" : entry.AdapterDescription;
                            host_network_info.DhcpEnabled = entry.DhcpEnabled == 1;
                            // A DHCP server address is kept only when DHCP is on; static adapters
                            // get N/A.
                            if (entry.DhcpEnabled == 1)
                            {
                                host_network_info.DhcpServer_IpAddress = string.IsNullOrWhiteSpace(entry.DhcpServer.IpAddress.Address) ? "N/A" : entry.DhcpServer.IpAddress.Address;                                
                            }
                            else
                            {
                                host_network_info.DhcpServer_IpAddress = "N/A";
                            }                            
                            // Only the first address, mask and gateway of each native list are
                            // kept.
                            host_network_info.IpAddress = string.IsNullOrWhiteSpace(entry.IpAddressList.IpAddress.Address) ? "N/A" : entry.IpAddressList.IpAddress.Address;                            
                            host_network_info.IpAddressList_IpMask = string.IsNullOrWhiteSpace(entry.IpAddressList.IpMask.Address) ? "N/A" : entry.IpAddressList.IpMask.Address;                                                        
                            host_network_info.GatewayList_IpAddress = string.IsNullOrWhiteSpace(entry.GatewayList.IpAddress.Address) ? "N/A" : entry.GatewayList.IpAddress.Address;
                            // PPP links are stored with MAC N/A. Ethernet and 802.11 adapters get
                            // their hardware address formatted below.
                            if (entry.Type != MIB_IF_TYPE_PPP)
                            {
                                try
                                {
                                    strTemp = string.Empty;
                                    // Joins the bytes as upper-case hex with dashes; for example,
                                    // six bytes 00 1A 2B 3C 4D 5E give 00-1A-2B-3C-4D-5E. A length
                                    // of 0 wraps the unsigned subtraction, and a length above 8
                                    // overruns the array. Either way the loop ends in an index
                                    // exception, and the catch stores N/A.
                                    for (int i = 0; i <= entry.AddressLength - 1; i++)
                                    {
                                        if (i == (entry.AddressLength - 1))
                                        {
                                            strTemp += string.Format("{0:X2}", entry.Address[i]);
                                        }
                                        else
                                        {
                                            strTemp += string.Format("{0:X2}-", entry.Address[i]);
                                        }
                                    }
                                    host_network_info.MacAddress = string.IsNullOrWhiteSpace(strTemp) ? "N/A" : strTemp;
                                }
                                catch
                                {
                                    host_network_info.MacAddress = "N/A";    
                                }                                                              
                            }
                            else
                            {
                                host_network_info.MacAddress = "N/A";    
                            }

                            // Keyed by the adapter Index; a later call replaces the entry it
                            // already holds.
                            HostNetworkCardInfo[entry.Index.ToString()] = host_network_info;

                        }
                        // Next is read from the managed copy, so the walk stops after the record
                        // whose Next is IntPtr.Zero.
                        pEntry = entry.Next;
                    } while (pEntry != IntPtr.Zero);
                    Marshal.FreeHGlobal(pArray);
                }
                else
                {
                    Marshal.FreeHGlobal(pArray);

                }
            }
            catch 
            { 
            
            }

        }


        /// <summary>
        /// Returns the trimmed serial from the first row of Win32_PhysicalMedia, in WMI's
        /// enumeration order, and caches it in FirstHardDiskSID. With no rows, both the result and
        /// the cache are null. Any exception, including a row whose SerialNumber is null, gives the
        /// empty string in both.
        /// </summary>
        public static string GetHardDiskID()
        {
            try
            {

                string HardDiskSID = null;
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia"))
                using (ManagementObjectCollection rows = searcher.Get())
                {
                    foreach (ManagementObject mo in rows)
                    {
                        HardDiskSID = mo["SerialNumber"].ToString().Trim();
                        break;
                    }
                }
                FirstHardDiskSID = HardDiskSID;
                return HardDiskSID;

            }
            catch
            {
                FirstHardDiskSID = string.Empty;
                return string.Empty;
            }
        }




        /// <summary>
        /// 获得cpu序列号
        /// </summary>
        /// <returns></returns>
        public static string GetCpuID()
        {
            try
            {
                //获取CPU序列号代码 
                ManagementClass mcCpu = new ManagementClass("Win32_Processor");
                // Only the first processor instance is read. With no instance the result is null.
                // A null ProcessorId throws on ToString and gives the empty string.
                ManagementObjectCollection moCpu = mcCpu.GetInstances();
                string strCpuID = null;
                foreach (ManagementObject mo in moCpu)
                {
                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                return strCpuID;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Prints each network interface's description, DNS suffix and two DNS flags to the
        /// console. Nothing is stored or returned, and exceptions are not caught.
        /// </summary>
        public static void DisplayDnsConfiguration()
        {
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in adapters)
            {
                System.Net.NetworkInformation.IPInterfaceProperties properties = adapter.GetIPProperties();
                System.Console.WriteLine(adapter.Description);

                System.Console.WriteLine("  DNS suffix .............................. : {0}", properties.DnsSuffix);
                System.Console.WriteLine("  DNS enabled ............................. : {0}", properties.IsDnsEnabled);
                System.Console.WriteLine("  Dynamically configured DNS .............. : {0}", properties.IsDynamicDnsEnabled);
            }
            System.Console.WriteLine();
        }


    }
}
