/*
 * Identifies one server by name, address, type and high-availability flag, usable with both binary
 * and data-contract serialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class")]
    [DataContract]
    public class OrionServer
    {
        /// <summary>
        /// Name, IP and Type are required, so data-contract input lacking any of them fails to
        /// deserialize; IsHighAvailability is optional and defaults to false.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        public string IP { get; set; }

        [DataMember(IsRequired = true)]
        public OrionServerType Type { get; set; }

        [DataMember]
        public bool IsHighAvailability { get; set; }

        public override string ToString()
        {
            return $"{Name} (Type={Type}, IsHA={IsHighAvailability}, IP={IP})";
        }
    }
}
