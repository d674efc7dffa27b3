/*
 * Orders license consumers deterministically. Servers sort before pools, two servers are ordered
 * by OrionServer.StableComparer and two pools by OrionPool.StableComparer. Null arguments throw
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
	public class LicenseConsumerStableComparer : IComparer<ILicenseConsumer>
	{
		private static readonly string SupportMessage =
			$"Only support {typeof(OrionPool)} and {typeof(OrionServer)} license consumers.";

		/// <summary>
		/// Shared instance; the comparer keeps no state.
		/// </summary>
		public static readonly IComparer<ILicenseConsumer> Instance = new LicenseConsumerStableComparer();

		public int Compare(ILicenseConsumer x, ILicenseConsumer y)
		{
			if(x == null)
				throw new ArgumentNullException(nameof(x));
			if(y == null)
				throw new ArgumentNullException(nameof(y));

			var xPool = x as OrionPool;
			var yPool = y as OrionPool;
			// Neither side is a pool, so both must be servers; any other consumer type throws
			// ArgumentOutOfRangeException.
			if(xPool == null && yPool == null)
			{
				var xServer = x as OrionServer;
				var yServer = y as OrionServer;
				if(xServer == null)
					throw new ArgumentOutOfRangeException(nameof(x), x, SupportMessage);
				if(yServer == null)
					throw new ArgumentOutOfRangeException(nameof(y), y, SupportMessage);
				return OrionServer.StableComparer.Compare(xServer, yServer);
			}

			// Reached only when exactly one side is a pool. The non-pool side sorts first, and its
			// type is not checked on this path.
			if(xPool == null)
			{
				return -1;
			}

			if(yPool == null)
			{
				return 1;
			}
			return OrionPool.StableComparer.Compare(xPool, yPool);
		}
	}
}
