/*
 * Holds one profile as plain settable values plus four address lists.
 */
using System.Collections.Generic;

namespace IPSwitcher
{
    /// <summary>
    /// One named profile: adapter, address settings and name servers.
    /// </summary>
    public class Property
    {
        public string Name { get; set; }
        public string NetcardName { get; set; }
        public bool DHCPEnabled { get; set; }
        public bool AutoDNS { get; set; }
        /// <summary>
        /// Get-only and created empty, so never null; callers fill it in place rather than
        /// replacing it.
        /// </summary>
        public List<string> Ip { get; } = new List<string>();
        public List<string> SubnetMask { get; } = new List<string>();
        public List<string> Gateway { get; } = new List<string>();
        public List<string> Dns { get; } = new List<string>();
    }
}
