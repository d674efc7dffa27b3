using System.Collections.Generic;

namespace ValteMex.VIM.Common
{
    /// <summary>
    /// A virtualization host or manager found by a VIM discovery plug-in.
    /// </summary>
    public class VimDiscoveryPluginNode
    {
        public int? Id { get; set; }

        public List<string> IpAddresses { get; set; }

        public bool? IsVMWareEsx { get; set; }

        public int NodeId { get; set; }

        public string ParentVCenterIp { get; set; }

        /// <summary>
        /// A <see cref="VirtualizationPlatform"/> value.
        /// </summary>
        public int Platform { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public int ProfileId { get; set; }

        public int ServiceUriId { get; set; }

        public long? CredentialId { get; set; }
    }
}
