/*
 * Identifies one package by Name and Version, with a copy method and value equality over both
 * parts.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.Administration.ProductCatalog.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract, SuppressMessage( "ReSharper", "InconsistentNaming" ), SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    [DebuggerDisplay("Name = {Name}, Version = {Version}")]
    public class PackageReference : IEquatable<PackageReference>
    {
        /// <summary>
        /// Equality compares Name as an ordinal, case-sensitive string, so "abc" and "ABC" differ
        /// unless the ToUpercaseConverter context uppercased them on read.
        /// </summary>
        [DataMember( Name = "Name", IsRequired = true )]
        [JsonConverter(typeof(ToUpercaseConverter))]
        public string Name { get; set; }

        [DataMember( Name = "Version", IsRequired = true )]
        [JsonConverter(typeof(VersionConverter))]
        public Version Version { get; set; }

        public PackageReference() { }

        public PackageReference( string name, Version version )
        {
            Name = name;
            Version = version;
        }

        /// <summary>
        /// Version is shared rather than copied; System.Version is immutable, so the clone stays
        /// independent.
        /// </summary>
        public PackageReference Clone()
        {
            return new PackageReference
            {
                Name = Name, Version = Version,
            };
        }

        /// <summary>
        /// Version's == operator handles nulls, so two references with equal names and null
        /// versions compare equal; a null other returns false.
        /// </summary>
        public bool Equals( PackageReference other )
        {
            return other != null
                  && this.Name == other.Name
                  && this.Version == other.Version;
        }
    }
}
