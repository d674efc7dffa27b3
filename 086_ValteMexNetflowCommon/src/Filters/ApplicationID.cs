/*
 * Parses and formats application identifiers. A value up to 65535 is a port, with TCP and UDP
 * flags taken from an optional ".T" or ".U" suffix. A larger value is a declared application id,
 * and its protocol flags stay null. GetAppId rebuilds the string form, and the suffix helpers turn
 * the flags back into ".T", ".U" or nothing.
 */
using System;
using System.Globalization;

namespace ValteMex.Netflow.Common.Filters
{
	public class ApplicationID
	{
		public const int UnmonitoredApplicationId = 100001;
		public const int UnmonitoredMapTo = -1;

		/// <summary>
		/// "80" gives Port 80 with both TCP and UDP true. "80.U" gives TCP false and UDP true.
		/// "100001" gives ApplicationId 100001. A non-numeric part makes Convert.ToInt32 throw, and
		/// any suffix other than T or U leaves both flags false.
		/// </summary>
		public ApplicationID(string appId)
		{
			var items = appId.Split(new[] { '.' });
			if (items.Length != 1 && items.Length != 2)
				throw new ArgumentException("Incorrect ApplicationID");

			var port = Convert.ToInt32(items[0]);
			if (port <= 65535)
			{
				Port = port;
				TCP = items.Length == 1 || items[1] == "T";
				UDP = items.Length == 1 || items[1] == "U";
			}
			else
			{
				ApplicationId = port;
			}
		}

		public ApplicationID(int port, bool tcp, bool udp)
		{
			Port = port;
			TCP = tcp;
			UDP = udp;
		}

		/// <summary>
		/// Round-trips the parsed value. "80" returns "80", because both flags set give an empty
		/// suffix, and "80.T" returns "80.T".
		/// </summary>
		public string GetAppId()
		{
			if (!ApplicationId.HasValue && !Port.HasValue)
				return string.Empty;

			if (ApplicationId.HasValue)
				return ApplicationId.Value.ToString(CultureInfo.InvariantCulture);
			var port = Port.Value.ToString(CultureInfo.InvariantCulture);
			return string.Format("{0}{1}", port, GetPortSuffix(TCP, UDP));
		}

		public static string GetPortSuffix(bool? tcp, bool? udp)
		{
			if (tcp.HasValue && tcp.Value && udp.HasValue && udp.Value)
				return string.Empty;
			if (tcp.HasValue && tcp.Value)
					return ".T";
			if (udp.HasValue && udp.Value)
					return ".U";

			return string.Empty;
		}

		/// <summary>
		/// Works like GetPortSuffix on an instance, but returns empty for null or for a declared
		/// application id.
		/// </summary>
		public static string GetApplicationSuffix(ApplicationID appID)
		{
			if (appID == null || appID.ApplicationId.HasValue)
				return string.Empty;
			if (appID.TCP.HasValue && appID.TCP.Value && appID.UDP.HasValue && appID.UDP.Value)
				return string.Empty;
			if (appID.TCP.HasValue && appID.TCP.Value)
				return ".T";
			if (appID.UDP.HasValue && appID.UDP.Value)
				return ".U";

			return string.Empty;
		}

		public bool IsUnmonitored
		{
			// A null ApplicationId or Port compares unequal, so only port -1 or the id 100001
			// count as unmonitored.
			get { return ApplicationId == UnmonitoredApplicationId || Port == UnmonitoredMapTo; }
		}

		public int? ApplicationId { get; private set; }

		public int? Port { get; private set; }

		public bool? TCP { get; private set; }

		public bool? UDP { get; private set; }
	}
}
