/*
 * Static helpers that read the local user name, machine name, active MAC addresses and IPv4
 * addresses. GetFirstMacAddress and GetLocalIPAddress each pick one value from the lists built by
 * GetAllMacAddresses and GetAllIPAddresses, and GetAllSystemInfo gathers everything into one
 * dictionary. The list builders catch their own errors, write them to the console and return
 * whatever was collected, so callers get an empty list or empty string rather than an exception.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Generic;

    public class SystemInfoHelper
    {
        /// <summary>
        /// 获取当前计算机用户名
        /// </summary>
        /// <returns>计算机用户名</returns>
        public static string GetComputerUserName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// 获取当前计算机名
        /// </summary>
        /// <returns>计算机名</returns>
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// 获取所有网络适配器的MAC地址
        /// </summary>
        /// <returns>MAC地址列表</returns>
        public static List<string> GetAllMacAddresses()
        {
            List<string> macAddresses = new List<string>();

            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                
                foreach (NetworkInterface networkInterface in networkInterfaces)
                {
                    // 只获取活动的、非回环的网络接口
                    if (networkInterface.OperationalStatus == OperationalStatus.Up && 
                        networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        PhysicalAddress physicalAddress = networkInterface.GetPhysicalAddress();
                        
                        // PhysicalAddress.ToString gives bare hex digits with no separators. An
                        // interface without a hardware address gives an empty string and is
                        // skipped.
                        if (physicalAddress != null && physicalAddress.ToString().Length > 0)
                        {
                            // 格式化MAC地址 (XX-XX-XX-XX-XX-XX)
                            string formattedMac = FormatMacAddress(physicalAddress.ToString());
                            macAddresses.Add(formattedMac);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"获取MAC地址错误: {ex.Message}");
            }

            return macAddresses;
        }

        /// <summary>
        /// 获取第一个有效的MAC地址
        /// </summary>
        /// <returns>MAC地址</returns>
        public static string GetFirstMacAddress()
        {
            List<string> macAddresses = GetAllMacAddresses();
            // The first entry follows the order GetAllNetworkInterfaces reports, so which adapter
            // wins depends on the system. If no adapter is up and non-loopback, the result is an
            // empty string.
            return macAddresses.Count > 0 ? macAddresses[0] : string.Empty;
        }

        /// <summary>
        /// 获取所有本机IP地址
        /// </summary>
        /// <returns>IP地址列表</returns>
        public static List<string> GetAllIPAddresses()
        {
            List<string> ipAddresses = new List<string>();

            try
            {
                string hostName = Dns.GetHostName();
                // Addresses come from resolving the host's own name through DNS, so the list is
                // what name resolution reports rather than a per-adapter reading.
                IPAddress[] addresses = Dns.GetHostAddresses(hostName);

                foreach (IPAddress address in addresses)
                {
                    // 只获取IPv4地址
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddresses.Add(address.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"获取IP地址错误: {ex.Message}");
            }

            return ipAddresses;
        }

        /// <summary>
        /// 获取本机主要IP地址（排除127.0.0.1）
        /// </summary>
        /// <returns>本机IP地址</returns>
        public static string GetLocalIPAddress()
        {
            List<string> ipAddresses = GetAllIPAddresses();
            
            // 优先返回非127.0.0.1和非169.254.x.x的地址
            foreach (string ip in ipAddresses)
            {
                if (ip != "127.0.0.1" && !ip.StartsWith("169.254."))
                {
                    return ip;
                }
            }
            
            // 如果没有找到内网IP，返回第一个IPv4地址
            return ipAddresses.Count > 0 ? ipAddresses[0] : string.Empty;
        }

        /// <summary>
        /// 格式化MAC地址
        /// </summary>
        /// <param name="mac">原始MAC地址字符串</param>
        /// <returns>格式化后的MAC地址 (XX-XX-XX-XX-XX-XX)</returns>
        private static string FormatMacAddress(string mac)
        {
            // Only a 12-digit string (six bytes) is split into pairs, so "AABBCCDDEEFF" becomes
            // "AA-BB-CC-DD-EE-FF". Any other length, such as an eight-byte address, is returned
            // unchanged.
            if (string.IsNullOrEmpty(mac) || mac.Length != 12)
                return mac;

            return string.Format("{0}-{1}-{2}-{3}-{4}-{5}",
                mac.Substring(0, 2), mac.Substring(2, 2), mac.Substring(4, 2),
                mac.Substring(6, 2), mac.Substring(8, 2), mac.Substring(10, 2));
        }

        /// <summary>
        /// 获取系统完整信息
        /// </summary>
        /// <returns>包含用户名、计算机名、MAC地址、IP地址等信息的字典</returns>
        public static Dictionary<string, object> GetAllSystemInfo()
        {
            // Each Get call runs again here, so the network is queried several times. The list
            // entries and the first or local entries can disagree if adapters change between
            // calls. ProcessorCount is stored as an int and the address lists as List<string>, so
            // readers must cast by key. CurrentTime uses local time.
            return new Dictionary<string, object>
            {
                ["UserName"] = GetComputerUserName(),
                ["ComputerName"] = GetComputerName(),
                ["MACAddresses"] = GetAllMacAddresses(),
                ["FirstMACAddress"] = GetFirstMacAddress(),
                ["IPAddresses"] = GetAllIPAddresses(),
                ["LocalIPAddress"] = GetLocalIPAddress(),
                ["OSVersion"] = Environment.OSVersion.ToString(),
                ["SystemDirectory"] = Environment.SystemDirectory,
                ["ProcessorCount"] = Environment.ProcessorCount,
                ["CurrentTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
        }
    }
