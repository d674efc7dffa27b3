/*
 * Wraps one PackageReference as a package feature, with a Clone that copies that reference and an
 * equality test that compares packages by Name and Version.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.ReleaseManagement.Model
{
    [Serializable]
    [DataContract, SuppressMessage( "ReSharper", "InconsistentNaming" ),SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class Feature: IEquatable<Feature>
    {
        public Feature()
        {
            
        }
        public Feature( PackageReference package ) {
            Package = package;
        }

        [DataMember]
        public PackageReference Package { get; set; } //reference

        public Feature Clone()
        {
            return new Feature()
            {
                Package = this.Package?.Clone()
            };
        }

        /// <summary>
        /// A null other or other.Package gives false, so two features both lacking a package are
        /// unequal; otherwise PackageReference.Equals decides, returning false when this.Package is
        /// null.
        /// </summary>
        public bool Equals( Feature other ) {
            if( other?.Package == null ) {
                return false;
            }

            return other.Package.Equals( this.Package );
        }
    }
}
