using System;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Netflow.Common.Licensing
{
	/// <summary>
	/// Defines a common licensing interface for the application.
	/// </summary>
	public interface ILicensing
	{
		#region Properties
		/// <summary>
		/// Licence state as read by the application; every member is read-only.
		/// </summary>
		bool IsEvaluationOrTempKey { get; }
		bool HasValidLicense { get; }

		DateTime Expiration { get; }

        bool Expired { get; }

		/// <summary>
		/// Remaining licence time as an integer count.
		/// </summary>
		int TimeRemaining { get; }

		int LicenseLimit { get; }

		PackageType InstallType { get; }
		#endregion
	}
}
