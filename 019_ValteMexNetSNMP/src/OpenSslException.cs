/*
 * Empty serializable exception; its Obsolete attribute says nothing throws it.
 */
using System;

namespace ValteMex.Net.SNMP
{
	[Serializable]
	[Obsolete("Kept only for API compatibility. Not thrown anymore.")]
	public sealed class OpenSslException : Exception
	{
		public OpenSslException()
		{
		}
	}
}
