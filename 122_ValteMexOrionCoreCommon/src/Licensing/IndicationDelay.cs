/*
 * Defines a shared three-second delay as a read-only TimeSpan constant.
 */
using System;

namespace ValteMex.Orion.Core.Common.Licensing
{
	public static class IndicationDelay
	{
		public static readonly TimeSpan LicenseLeaseChangedDelay = TimeSpan.FromSeconds(3);
	}
}
