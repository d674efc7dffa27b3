using System.Management;
using System.Net;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// One WMI query against a computer: the query, the computer, the credential and the namespace
    /// (root\cimv2 unless set).
    /// </summary>
    public class WmiRequest
    {
        public WmiRequest()
        {
            RootNamespace = @"root\cimv2";
        }

        public NetworkCredential Credential { get; set; }

        public string TargetComputer { get; set; }

        public ObjectQuery ObjectQuery { get; set; }

        public string RootNamespace { get; set; }
    }
}
