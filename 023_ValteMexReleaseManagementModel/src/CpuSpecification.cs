/*
 * Carries an optional minimum CPU core count and frequency; with IsRequired false, an absent
 * member leaves the int at 0, and Clone copies both values into a new instance.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract, SuppressMessage( "Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON" )]
    public class CpuSpecification
    {
        [DataMember( Name = "MinimumCoreCount", IsRequired = false )]
        public int MinimumCoreCount { get; set; }

        [DataMember( Name = "MinimumCoreFrequency", IsRequired = false )]
        public int MinimumCoreFrequency { get; set; }

        /// <summary>
        /// Both members are ints, so the copy shares nothing with the source.
        /// </summary>
        public CpuSpecification Clone()
        {
            return new CpuSpecification()
            {
                MinimumCoreCount = this.MinimumCoreCount,
                MinimumCoreFrequency = this.MinimumCoreFrequency,
            };
        }
    }
}
