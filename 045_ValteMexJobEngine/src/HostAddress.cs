using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Represents address for polling engine node, target node of a job 
    /// </summary>
    [DataContract(Name = "hostAddress", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public class HostAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HostAddress"/> class.
        /// </summary>
        public HostAddress()
        {
            // The parameterless form uses an empty string and AddressType.None, which
            // DistributionPolicySpecBuilder rejects as a routing address.
            this.address = String.Empty;
            this.addressType = ValteMex.JobEngine.AddressType.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HostAddress"/> class.
        /// </summary>
        /// <param name="address">The address of node.</param>
        /// <param name="type">The type of the address (IPV4, DNS name...).</param>
        public HostAddress(string address, AddressType type)
        {
            // Only null is rejected; an empty address string is allowed.
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            this.address = address;
            this.addressType = type;
        }

        /// <summary>
        /// Gets or sets the host address.
        /// </summary>
        /// <value>Content of the address.</value>
        public string Address
        {
            get
            {
                return this.address;
            }
            // Unlike the constructor, the setter accepts null.
            set
            {
                this.address = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the address.
        /// </summary>
        /// <value>It specifies what does represnet address property, IPV4, DNS name, NetBios name...</value>
        public AddressType AddressType
        {
            get
            {
                return this.addressType;
            }
            set
            {
                this.addressType = value;
            }
        }

        /// <summary>
        /// Polling engine node or target node address
        /// </summary>
        [DataMember(Name = "address", Order = 1)]
        private string address;

        /// <summary>
        /// Type of the address
        /// </summary>
        [DataMember(Name = "addressType", Order = 1)]
        private AddressType addressType;
    }
}
