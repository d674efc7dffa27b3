/*
 * Lists the requirements a target system must meet: platform, operating systems, databases and
 * CPU. Every member is optional in the serialized form, and Clone returns a copy whose collections
 * are separate from the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract]
    public class SystemRequirements
    {
        [DataMember(Name = "Platform", IsRequired = false)]
        [System.ComponentModel.DefaultValue(Platform.Any)]
        public Platform Platform { get; set; }

        [DataMember(Name = "SupportedOS", IsRequired = false)]
        public IEnumerable<OsVersions> SupportedOS { get; set; }

        [DataMember(Name = "SupportedDatabases", IsRequired = false)]
        public IEnumerable<DbVersions> SupportedDatabases { get; set; }

        [DataMember(Name = "CpuSpecification", IsRequired = false)]
        public CpuSpecification CpuSpecification { get; set; }

        /// <summary>
        /// A null collection stays null. SupportedOS is copied into a list and SupportedDatabases
        /// into an array, with the elements themselves carried over as they are, while the CPU
        /// specification is cloned.
        /// </summary>
        public SystemRequirements Clone() => new SystemRequirements
        {
            Platform = this.Platform,
            SupportedOS = SupportedOS?.ToList(),
            SupportedDatabases = SupportedDatabases?.ToArray(),
            CpuSpecification = CpuSpecification?.Clone()
        };
    }
}
