/*
 * Maps SNMPEncoding values to a .NET encoding web name and to a display label. Any value other
 * than ASCII or UTF8 maps to "auto" or "Auto".
 */
using ValteMex.Orion.Core.Common.Enums;
using System.Text;

namespace ValteMex.Orion.Core.Common.Extensions
{
	public static class SNMPEncodingExtension
	{
		public static string GetWebName(this SNMPEncoding encoding)
		{
			switch (encoding)
			{
				case SNMPEncoding.ASCII:
					return Encoding.ASCII.WebName;
				case SNMPEncoding.UTF8:
					return Encoding.UTF8.WebName;
				default:
					return "auto";
			}
		}

		public static string GetDescription(this SNMPEncoding encoding)
		{
			switch (encoding)
			{
				case SNMPEncoding.ASCII:
					return "ASCII";
				case SNMPEncoding.UTF8:
					return "UTF-8";
				default:
					return "Auto";
			}
		}
	}
}
