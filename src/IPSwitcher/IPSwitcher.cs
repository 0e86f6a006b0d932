using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace IPSwitcher
{
    /// <summary>
    /// Lists this machine's network adapters and checks address entries.
    /// </summary>
    public class IPSwitcher
    {
        /// <summary>
        /// Names of this machine's network adapters, loopback left out.
        /// </summary>
        public string[] GetNetCards()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.Name)
                .ToArray();
        }

        /// <summary>
        /// True only for a dotted IPv4 address of four decimal values from 0 to 255.
        /// </summary>
        public static bool IsIP(string ip)
        {
            return ip != null && Regex.IsMatch(ip,
                @"^((25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[0-9]{1,2})\.){3}(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[0-9]{1,2})\z");
        }
    }
}
