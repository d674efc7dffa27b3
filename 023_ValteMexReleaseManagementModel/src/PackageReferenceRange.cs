/*
 * Names a package together with a VersionRange of acceptable versions; Clone copies the range, and
 * Equals compares the name and the ranges regardless of order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using ValteMex.Administration.ProductCatalog.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract, SuppressMessage( "ReSharper", "InconsistentNaming" ), SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    [DebuggerDisplay("Name = {Name}, Versions = {Versions}")]
    public class PackageReferenceRange : IEquatable<PackageReferenceRange>
    {
        [DataMember( Name = "Name", IsRequired = true )]
        [JsonConverter(typeof(ToUpercaseConverter))]
        public string Name { get; set; }

        [DataMember( Name = "Versions", IsRequired = true, EmitDefaultValue = true )]
        public VersionRange Versions { get; set; }

        public PackageReferenceRange Clone()
        {
            return new PackageReferenceRange()
            {
                Name = this.Name, Versions = this.Versions?.Clone()
            };
        }

        public bool Equals( PackageReferenceRange other )
        {
            // Names must match exactly, as ordinal case-sensitive strings, before the ranges are
            // compared.
            if( other != null && other.Name == Name )
            {
                // A null Versions or a null Ranges counts as an empty set, so a range whose
                // Versions is null equals one whose Ranges is empty.
                var other_versions = other.Versions?.Ranges ?? Enumerable.Empty<Tuple<Version,Version>>();
                var this_versions = this.Versions?.Ranges ?? Enumerable.Empty<Tuple<Version,Version>>();
                if( !other_versions.Any() && !this_versions.Any() )
                {
                    return true;
                }
                // Sorting with the Tuple comparer, by Item1 and then Item2, makes the check ignore
                // order but not counts: [(1.0,2.0),(3.0,4.0)] equals [(3.0,4.0),(1.0,2.0)], while
                // [(1.0,2.0)] differs from [(1.0,2.0),(1.0,2.0)].
                if(   other_versions.OrderBy( r=> r )
                                    .SequenceEqual( this_versions.OrderBy( r=> r ) ) )
                {
                    return true;
                }
            }

            return false;
        }
    }
}
