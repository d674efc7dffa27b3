/*
 * Turns a NetflowExportFormat into localized display text by reading the member's Description
 * resource key through reflection and looking it up in the resource strings.
 */
using System;
using System.ComponentModel;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
    public static class NetflowExportFormatEx
	{
		public static string GetDisplayName(this NetflowExportFormat value)
		{
            var fi = value.GetType().GetField(value.ToString());

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
			if (attributes.Length == 0)
				throw new ArgumentException("not supported netflow export format");

			// ResourceManager.GetString returns null when the key has no entry, so a missing
			// resource yields null rather than an exception.
			return Resources.ResourceManager.GetString(attributes[0].Description, Resources.Culture);
		}

    }
}
