/*
 * Holds one update request: the target and installed package references, the OS and DB versions, a
 * cancellation token and a logging flag.
 */
using System.Collections.Generic;
using System.Threading;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
	public class WebPuaUpdateOptions
	{
		/// <summary>
		/// TargetProducts has no default and stays null until set.
		/// </summary>
		public IEnumerable<PackageReference> TargetProducts { get; set; }
		public OsVersions OsVersion { get; set; }
		public DbVersions DbVersion { get; set; }
		/// <summary>
		/// InstalledProducts defaults to an empty array, so Setup can enumerate it even when it is
		/// never assigned. UseLogging defaults to true.
		/// </summary>
		public IEnumerable<PackageReference> InstalledProducts { get; set; } = new PackageReference[] { };
		public CancellationToken CancellationToken { get; set; }
		public bool UseLogging { get; set; } = true;
	}
}
