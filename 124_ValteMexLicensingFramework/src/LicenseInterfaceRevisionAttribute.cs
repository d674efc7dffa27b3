using System;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Indicates which revision of Licensing Framework Management Library is present at given assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public class LicenseInterfaceRevisionAttribute : Attribute
    {
        /// <summary>
        /// This is kept as a single byte because it is passed on to the node lock check as the
        /// interface revision.
        /// </summary>
        private readonly byte licenseInterfaceRevision;

        /// <summary>
        /// Gets the revision of Licensing Framework Management Library.
        /// </summary>
        /// <value>The license interface revision.</value>
        public byte LicenseInterfaceRevision { get { return this.licenseInterfaceRevision; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInterfaceRevisionAttribute"/> class.
        /// </summary>
        /// <param name="licenseInterfaceRevision">The license interface revision.</param>
        public LicenseInterfaceRevisionAttribute(byte licenseInterfaceRevision)
        {
            this.licenseInterfaceRevision = licenseInterfaceRevision;
        }
    }
}
