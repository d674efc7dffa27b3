/*
 * Holds a versioned catalog of packages with the time of its last update, and it can be serialized
 * both as a data contract and through Newtonsoft.Json, which writes the date with an ISO date
 * converter. Clone copies the version and date and clones each package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract]
    public sealed class ProductCatalog
    {
        [DataMember(Name = "Version", IsRequired = true)]
        public int Version { get; set; }

        [DataMember(Name = "LastUpdate", IsRequired = true)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime LastUpdate { get; set; }

        [DataMember(Name = "Packages", IsRequired = true)]
        public List<Package> Packages { get; set; }

        public ProductCatalog() { }

        public ProductCatalog(int version, DateTime lastUpdate, params Package[] packages)
        {
            this.Version = version;
            this.LastUpdate = lastUpdate;
            // With no packages given, params yields an empty array, so Packages becomes an empty
            // list rather than null.
            this.Packages = packages.ToList();
        }

        /// <summary>
        /// A null Packages stays null in the copy, and so does each null entry; the copy gets a new
        /// list, so adding or removing packages leaves the source untouched.
        /// </summary>
        public ProductCatalog Clone() => new ProductCatalog
        {
            Version = Version,
            LastUpdate = LastUpdate,
            Packages = Packages?.Select(p => p?.Clone()).ToList()
        };
    }
}
