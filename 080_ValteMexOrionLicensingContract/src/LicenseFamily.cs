/*
 * Pairs a product name with a license version; ToString renders, for instance, version 3 of
 * product P as "[Version: 3, Product: P]".
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseFamily", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseFamily
    {
        [DataMember]
        public int LicenseVersion { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        public override string ToString()
        {
            return string.Format("[Version: {0}, Product: {1}]", LicenseVersion, ProductName);
        }
    }
}
