/*
 * Holds a maximum count and an available count, with no relation between them enforced here;
 * ToString gives for example "Maximum: 5, Available: 2".
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseUsage", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseUsage
    {
        [DataMember]
        public int Maximum { get; set; }

        [DataMember]
        public int Available { get; set; }

        public override string ToString()
        {
            return string.Format("Maximum: {0}, Available: {1}", Maximum, Available);
        }
    }
}
