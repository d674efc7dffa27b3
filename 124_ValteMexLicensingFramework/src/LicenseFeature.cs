using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
	/// This class contains license feature's name and inner data.
    /// </summary>
    [DataContract(Name="Gen3AdapterFeature", Namespace="http://schemas.valtemex.com/2016/Orion/Licensing")]
    [ExcludeFromCodeCoverage]
	public class LicenseFeature : ILicenseFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseFeature"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public LicenseFeature(string name, ulong value)
        {
            // No check is made on the name, so null or duplicate names are accepted here.
            this.Name = name;
            // A new feature starts with its whole amount available. For example, new
            // LicenseFeature("x", 5) gives Available 5 and MaxValue 5, and later code may lower
            // Available independently.
            this.Available = this.MaxValue = value;
        }

        /// <summary>
        /// Gets or sets the name of license feature.
        /// </summary>
        /// <value>The license feature's name.</value>
		[DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the available value of license feature.
        /// </summary>
        /// <value>The license feature's available value.</value>
		[DataMember]
        public UInt64 Available { get; set; }

        /// <summary>
        /// Gets or sets the max value of license feature.
        /// </summary>
        /// <value>The license feature's max value.</value>
		[DataMember]
        public UInt64 MaxValue { get; set; }
    }
}
