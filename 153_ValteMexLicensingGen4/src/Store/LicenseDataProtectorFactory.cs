namespace ValteMex.Licensing.Gen4.Store
{
	/// <summary>
	/// Class LicenseDataProtectorFactory.
	/// </summary>
	internal class LicenseDataProtectorFactory
	{
		/// <summary>Creates an <see cref="LicenseDataProtectorWindows"/> instance.</summary>
		/// <returns>An instance of <see cref="LicenseDataProtectorWindows"/>.</returns>
		public static ILicenseDataProtector Create()
		{
			// Always returns the machine-scoped implementation, whose string overloads throw.
			return new LicenseDataProtectorWindows();
		}
	}
}
