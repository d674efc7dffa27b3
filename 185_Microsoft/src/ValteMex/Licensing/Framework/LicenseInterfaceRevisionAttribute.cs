using System;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Attribute is used by the PLUG.
	/// </summary>
	/// <remarks>
	/// Specifies license interface used by particular PLUG. This attribute
	/// can be used to determine if some PLUG files new functions defined appeared in WSLI.dll supported by some PLUG.
	/// </remarks>
	[System.AttributeUsage(System.AttributeTargets.Assembly,
		AllowMultiple = false,
		Inherited = false)]
	public class LicenseInterfaceRevisionAttribute : Attribute
	{
		/// <summary>
		/// Only revisions that has been specified as const in License.H can be used on the constructor.
		/// </summary>
		private readonly byte licenseInterfaceRevision;

		/// <summary>
		/// License interface revision used by the PLUG. Only revisions specified in License.H can be specified explicitly.
		/// </summary>
		public byte LicenseInterfaceRevision
		{
			// Allowed once per assembly and not inherited. Readers get the revision through this
			// property.
			get { return licenseInterfaceRevision; }
		}

		/// <summary>
		/// Initializes new instance and sets License interface revision.
		/// </summary>
		/// <param name="licenseInterfaceRevision">Needs to match one of the values defined License.H .NET constants</param>
		public LicenseInterfaceRevisionAttribute(byte licenseInterfaceRevision)
		{
			// Stored as given, with no check against the allowed values. The caller must pass one
			// of the revisions defined for the interface.
			this.licenseInterfaceRevision = licenseInterfaceRevision;
		}
	}
}
