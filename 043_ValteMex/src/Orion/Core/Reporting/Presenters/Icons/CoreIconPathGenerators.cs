/*
 * Builds image paths for status icons from a presenter's values. Each public function takes the
 * icon object, the row values and a URI format, and returns a path or an empty string. The generic
 * function maps a status id through StatusInfo.AllStatuses into the format and falls back to
 * "unknown". The node and entity functions pass the icon's Entity to StatusIconResolverRef. The
 * node function can add a child-status suffix, possibly followed by "-noblink", and that setting
 * is read once per HTTP request and cached in HttpContext.Items.
 */
using System;
using System.Web;
using ValteMex.Orion.Core.Common;
using ValteMex.Reporting;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Shared;

namespace ValteMex.Orion.Core.Reporting.Presenters.Icons
{
	internal static class CoreIconPathGenerators
	{
		private const string NoBlinkItemKey = "ValteMex.Reporting.NoBlink";

		private const int StatusUnknown = 0;
		private const int StatusUp = 1;
		private const int StatusDown = 2;
		private const int StatusWarning = 3;
		private const int StatusUnmanaged = 11;

		public static string GenericStatusIconFn(CoreIcons obj, IDataPresenterValues values, string uriFormat)
		{
			// Uses the first required value when the presenter declared required properties,
			// otherwise the cell's own value.
			object value = values.RequredValueCount > 0 ? values.GetRequiredValue(0) : values.OriginalValue;
			if (value == null)
			{
				return string.Empty;
			}

			int statusId;
			if (value.GetType() == typeof(string))
			{
				// A string that is not an integer yields the "unknown" icon rather than an empty
				// path.
				if (!int.TryParse((string)value, out statusId))
				{
					return string.Format(uriFormat, "unknown");
				}
			}
			else
			{
				if (value == DBNull.Value)
				{
					return string.Empty;
				}

				statusId = Convert.ToInt32(value);
			}

			StatusInfo status;
			if (!StatusInfo.AllStatuses.TryGetValue(statusId, out status))
			{
				return string.Format(uriFormat, "unknown");
			}

			return string.Format(uriFormat, status.IconPostfix);
		}

		public static string NodeStatusIconFn(CoreIcons obj, IDataPresenterValues values, string uriFormat)
		{
			string suffix = "";

			object value = values.GetRequiredValue(0);
			// A missing or DBNull status becomes 0, the same id as StatusUnknown.
			int statusId = value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);

			value = values.GetRequiredValue(1);
			if (value != null && value != DBNull.Value)
			{
				int childStatusId = Convert.ToInt32(value);
				StatusInfo[] statuses = StatusInfo.SanitizeNodeChildStatus(StatusInfo.GetStatus(statusId), StatusInfo.GetStatus(childStatusId));

				// Unmanaged nodes never get a suffix. For other nodes the second sanitized status
				// picks it: a warning (3) gives "-warning", while up (1) or an id not in the
				// switch leaves it empty.
				if (statusId != StatusUnmanaged && statuses.Length > 1)
				{
					switch (statuses[1].StatusId)
					{
						case StatusUp:
							suffix = "";
							break;
						case StatusWarning:
							suffix = "-warning";
							break;
						case StatusUnknown:
							suffix = "-unknown";
							break;
						case StatusDown:
							suffix = "-down";
							break;
					}
				}

				// "-noblink" is appended only to a non-empty suffix, so a plain icon never gets
				// it.
				if (!string.IsNullOrEmpty(suffix) && IsNoBlinkEnabled())
				{
					suffix += "-noblink";
				}
			}

			return StatusIconResolverRef.Instance.GetImagePath(obj.Entity, statusId, true, suffix);
		}

		public static string EntityStatusIconFn(CoreIcons obj, IDataPresenterValues values, string uriFormat)
		{
			object value = values.RequredValueCount > 0 ? values.GetRequiredValue(0) : values.OriginalValue;
			string suffix = string.Empty;

			if (value == null || value == DBNull.Value)
			{
				value = 0;
			}

			return StatusIconResolverRef.Instance.GetImagePath(obj.Entity, Convert.ToInt32(value), true, suffix);
		}

		private static bool IsNoBlinkEnabled()
		{
			HttpContext context = HttpContext.Current;
			if (context != null)
			{
				// value already resolved for this request
				object cached = context.Items[NoBlinkItemKey];
				if (cached != null)
				{
					return (bool)cached;
				}
			}

			// Starts as true and becomes false only when the setting was read and differs from
			// "NoBlink", so an exception while reading leaves no-blink on.
			bool noBlink = true;
			try
			{
				if (!string.Equals(WebSettingsDAL.Get("NodeChildStatusDisplayMode"), "NoBlink", StringComparison.InvariantCultureIgnoreCase))
				{
					noBlink = false;
				}
			}
			catch (Exception)
			{
			}

			// Storing the result in Items means the setting is read at most once per request; with
			// no HttpContext it is read on every call.
			if (context != null)
			{
				context.Items[NoBlinkItemKey] = noBlink;
			}

			return noBlink;
		}
	}
}
