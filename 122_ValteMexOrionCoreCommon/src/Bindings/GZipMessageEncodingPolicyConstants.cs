/*
 * Holds fixed strings that name a GZip encoding element: its local name, XML namespace URI and
 * prefix.
 */
using System.IO.Compression;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Bindings
{
	internal static class GZipMessageEncodingPolicyConstants
	{
		/// <summary>
		/// Being const, these values are copied into each place that uses them.
		/// </summary>
		public const string GZipEncodingName = "GZipEncoding";
		public const string GZipEncodingNamespace = "http://schemas.microsoft.com/ws/06/2004/mspolicy/netgzip1";
		public const string GZipEncodingPrefix = "gzip";
	}
}
