/*
 * Resolves named macro variables to text: current date and time pieces formatted with the current
 * UI culture, file-version metadata of the executing assembly, and default email settings read
 * from a settings store. The constructor fills a case-insensitive dictionary that maps each macro
 * name to a resolver method taking a MacroVariable. ResolveMacros looks up each variable's
 * PropertyName in that map, calls the resolver and keeps only non-null results, logging unknown
 * names and exceptions rather than throwing. GetAvailableMacroVariables separately yields macro
 * definitions, but only when the given context carries GenericContext data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Orion.Security;
using ValteMex.Orion.Core.Common.MacroParsing;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
	/// <summary>
	/// Exported through MEF under the IMacroParserPlugin contract, so the composition container
	/// discovers and constructs it with the parameterless constructor below.
	/// </summary>
	[Export(typeof(IMacroParserPlugin))]
	internal class GenericMacroParserPlugin : IMacroParserPlugin
	{
		/// <summary>
		/// Name-to-resolver map, built once in the constructor and only read afterwards; the
		/// case-insensitive comparer lets "today", "Today" and "TODAY" reach the same resolver.
		/// </summary>
		private readonly Dictionary<string, Func<MacroVariable, string>> strategies;

		public string PluginID
		{
			// Constant identifier that is also written into every log message about an unresolved
			// macro.
			get { return "Generic"; }
		}

		private readonly Log log = new Log();
		/// <summary>
		/// Pattern strings such as LongTimePattern come from the UI culture at construction time,
		/// while GetDateTimeByFormat formats with CurrentUICulture at call time.
		/// </summary>
		private DateTimeFormatInfo dtfi;

		public GenericMacroParserPlugin()
		{
			dtfi = CultureInfo.CurrentUICulture.DateTimeFormat;
			strategies = new Dictionary<string, Func<MacroVariable, string>>(StringComparer.OrdinalIgnoreCase);
			strategies["Today"] = Today;
			strategies["PastHour"] = PastHour;
			strategies["Past2Hours"] = Past2Hour;
			strategies["Past24Hours"] = Past24Hour;
			strategies["Yesterday"] = Yesterday;
			strategies["Last7Days"] = Last7Days;
			strategies["DateTime"] = Datetime;
			strategies["Date"] = Date;
			strategies["LongDate"] = LongDate;
			strategies["MediumDate"] = MediumDate;
			strategies["ShortDate"] = ShortDate;
			strategies["Time"] = Time;
			strategies["LongTime"] = LongTime;
			strategies["MediumTime"] = MediumTime;
			strategies["ShortTime"] = ShortTime;
			strategies["DayOfWeek"] = DayOfWeek;
			strategies["Day"] = Day;
			strategies["DD"] = Dd;
			strategies["DayOfMonth"] = DayOfMonth;
			strategies["AbbreviatedDayOfWeek"] = AbbreviatedDayOfWeek;
			strategies["LocalDayOfWeek"] = LocalDayOfWeek;
			strategies["Month"] = Month;
			strategies["MM"] = Mm;
			strategies["AbbreviatedMonth"] = AbbreviatedMonth;
			strategies["MonthName"] = MonthName;
			strategies["LocalMonthName"] = LocalMonthName;
			strategies["DayOfYear"] = DayOfYear;
			strategies["Year2"] = Year2;
			strategies["Year"] = Year;
			strategies["Hour"] = Hour;
			strategies["HH"] = Hh;
			strategies["N"] = N;
			strategies["S"] = S;
			strategies["Minute"] = Minute;
			strategies["Second"] = Second;
			strategies["AMPM"] = GetTime;
			strategies["Version"] = Version;
			strategies["Copyright"] = Copyright;
			strategies["Release"] = Release;
			strategies["Application"] = Application;
			// Nine email keys share one resolver, which uses the macro's PropertyName itself as
			// the settings key, so each name must match a stored setting name.
			strategies["DefaultEmailTo"] = GetDefaultEmailValue;
			strategies["DefaultEmailFrom"] = GetDefaultEmailValue;
			strategies["DefaultEmailCC"] = GetDefaultEmailValue;
			strategies["DefaultEmailSmtpAddress"] = GetDefaultEmailValue;
			strategies["DefaultEmailSmtpPort"] = GetDefaultEmailValue;
			strategies["DefaultEmailSmtpSSL"] = GetDefaultEmailValue;
			strategies["DefaultEmailBCC"] = GetDefaultEmailValue;
			strategies["DefaultEmailSenderName"] = GetDefaultEmailValue;
			strategies["DefaultEmailSupportTLS"] = GetDefaultEmailValue;
        }

		private string PastHour(MacroVariable macroVariable)
		{
			// Starts at midnight on a fixed day and adds (current hour - 1) hours, then formats
			// only the time, so minutes and seconds are always zero: at 14:37 this gives 13:00:00,
			// and at 00:15 the negative span gives 23:00:00 of the previous day.
			DateTime date = new DateTime(2000, 1, 1);
			return GetDateTimeByFormat(date.Add(new TimeSpan((DateTime.Now.Hour - 1), 0, 0)), dtfi.LongTimePattern);
		}

		private string Past2Hour(MacroVariable macroVariable)
		{
			// Same approach as PastHour with two hours subtracted: at 14:37 the result is
			// 12:00:00, at 01:10 it is 23:00:00.
			DateTime date = new DateTime(2000, 1, 1);
			return GetDateTimeByFormat(date.Add(new TimeSpan((DateTime.Now.Hour - 2), 0, 0)), dtfi.LongTimePattern);
		}

		private string Past24Hour(MacroVariable macroVariable)
		{
			// Subtracting 24 hours leaves the hour of day unchanged, so the result is the current
			// hour on the hour formatted with the long time pattern: 14:37 gives 14:00:00.
			DateTime date = new DateTime();
			DateTime now = DateTime.Now;
			now = now.AddHours(-24.0);
			return GetDateTimeByFormat(date.Add(new TimeSpan(now.Hour, 0, 0)), dtfi.LongTimePattern);
		}

		private string Yesterday(MacroVariable macroVariable)
		{
			// Current date and time minus one day, rendered with the short date pattern so only
			// the date shows.
			return GetDateTimeByFormat(DateTime.Now.AddDays(-1), dtfi.ShortDatePattern);
		}

		private string Today(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("d");
		}

		private string Last7Days(MacroVariable macroVariable)
		{
			// A single date seven days before today, not a range; DateTime.Today has a zero time
			// part.
			return GetDateTimeByFormat(DateTime.Today.AddDays(-7), dtfi.ShortDatePattern);
		}

		private string Datetime(MacroVariable macroVariable)
		{
			// Short date and short time of the UI culture joined by one space; each half reads the
			// clock on its own call.
			return string.Format("{0} {1}", GetDateTimeByFormat(dtfi.ShortDatePattern), GetDateTimeByFormat(dtfi.ShortTimePattern));
		}

		private string GetDateTimeByFormat(string format)
		{
			// Formats the current local time; most resolvers below pass their own format string
			// here.
			return GetDateTimeByFormat(DateTime.Now, format);
		}

		private string GetDateTimeByFormat(DateTime dt, string format)
		{
			// Uses CurrentUICulture, so standard one-letter specifiers expand to that culture's
			// patterns and names come from its calendar.
			return dt.ToString(format, CultureInfo.CurrentUICulture);
		}

		private string Date(MacroVariable macroVariable)
		{
			// A lone "d" is the standard short-date specifier, so Today, Date, ShortDate and Day
			// all return the full short date, not the day number.
			return GetDateTimeByFormat("d");
		}

		private string LongDate(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("D");
		}

		private string MediumDate(MacroVariable macroVariable)
		{
			// Custom pattern: two-digit day, the culture's abbreviated month name and a two-digit
			// year, separated by hyphens.
			return GetDateTimeByFormat("dd-MMM-yy");
		}

		private string ShortDate(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("d");
		}

		private string Time(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("t");
		}

		private string LongTime(MacroVariable macroVariable)
		{
			// Same pattern as the "T" specifier used by MediumTime, except it comes from the
			// format info captured at construction.
			return GetDateTimeByFormat(dtfi.LongTimePattern);
		}

		private string MediumTime(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("T");
		}

		private string ShortTime(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("t");
		}

		private string DayOfWeek(MacroVariable macroVariable)
		{
			// Invariant culture gives the English day name whatever the UI culture is;
			// LocalDayOfWeek gives the localized name.
			return DateTime.Now.ToString("dddd", CultureInfo.InvariantCulture);
		}

		private string AbbreviatedDayOfWeek(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("ddd");
		}

		private string LocalDayOfWeek(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("dddd");
		}

		private string Day(MacroVariable macroVariable)
		{
			// As in Date, "d" alone is the short-date pattern; DayOfMonth uses "%d" to get the
			// bare day number.
			return GetDateTimeByFormat("d");
		}

		private string Dd(MacroVariable macroVariable)
		{
			// Day of month padded to two digits, for example 05.
			return GetDateTimeByFormat("dd");
		}

		private string DayOfMonth(MacroVariable arg)
		{
			// The "%" prefix forces "d" to be read as the custom day specifier, so the 5th gives
			// "5" without padding.
			return GetDateTimeByFormat("%d");
		}

		private string Month(MacroVariable macroVariable)
		{
			// Month number without padding, for example 3; Mm gives "03".
			return DateTime.Now.Month.ToString(CultureInfo.CurrentUICulture);
		}

		private string Mm(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("MM");
		}

		private string AbbreviatedMonth(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("MMM");
		}

		private string MonthName(MacroVariable macroVariable)
		{
			// English month name through the invariant culture; LocalMonthName uses the UI
			// culture.
			return DateTime.Now.ToString("MMMM", CultureInfo.InvariantCulture);
		}

		private string LocalMonthName(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("MMMM");
		}

		private string DayOfYear(MacroVariable macroVariable)
		{
			// Day of the year, 1 to 366, without padding.
			return DateTime.Now.DayOfYear.ToString(CultureInfo.CurrentUICulture);
		}

		private string Year2(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("yy");
		}

		private string Year(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("yyyy");
		}

		private string Hour(MacroVariable macroVariable)
		{
			// 24-hour clock without padding, 0 to 23; Hh gives the 12-hour value padded to two
			// digits, so 14:xx becomes "02".
			return DateTime.Now.Hour.ToString(CultureInfo.CurrentUICulture);
		}

		private string Hh(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("hh");
		}

		private string N(MacroVariable macroVariable)
		{
			// As a one-character format string "m" is the standard month/day pattern, so this
			// yields the culture's month-and-day text; Minute uses "mm" for the two-digit minute.
			return GetDateTimeByFormat("m");
		}

		private string S(MacroVariable macroVariable)
		{
			// As a one-character format string "s" is the standard sortable pattern
			// yyyy-MM-ddTHH:mm:ss; Second uses "ss" for the two-digit second.
			return GetDateTimeByFormat("s");
		}

		private string Minute(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("mm");
		}

		private string Second(MacroVariable macroVariable)
		{
			return GetDateTimeByFormat("ss");
		}

		private string Version(MacroVariable macroVariable)
		{
			// Reads the version resource of the file the executing assembly was loaded from, on
			// every call, and passes major, minor and build parts to a resource format string.
			var v = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			return string.Format(Resources.MACROPARSERCODE_IBO_3, v.FileMajorPart, v.FileMinorPart, v.FileBuildPart);
		}

		private string Copyright(MacroVariable macroVariable)
		{
			var v = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			return v.LegalCopyright;
		}

		private string Release(MacroVariable macroVariable)
		{
			var v = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			return v.LegalTrademarks;
		}

		private string Application(MacroVariable macroVariable)
		{
			var v = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			return v.FileDescription;
		}

		private string GetTime(MacroVariable macroVariable)
		{
			// Only the AM/PM designator of the UI culture, for example "PM" at 14:37 in an English
			// culture.
			return GetDateTimeByFormat("tt");
		}

		private string GetDefaultEmailValue(MacroVariable macroVariable)
		{
			try
			{
				// A missing setting surfaces as KeyNotFoundException and becomes null, which
				// ResolveMacros treats as unresolved; any other exception propagates to the catch
				// in ResolveMacros.
				return WebSettingsDAL.Get(macroVariable.PropertyName);
			}
			catch (KeyNotFoundException)
			{
				log.InfoFormat("Couldn't resolve macros '{0}' pluginID '{1}' format '{2}'. Settings with name '{0} does not exist'", macroVariable.PropertyName, PluginID, macroVariable.Format);
				return null;
			}
		}

		private string GetDefaultEmailDecryptValue(MacroVariable macroVariable)
		{
			try
			{
				// Decrypts only values that are not blank; any failure, including a decryption
				// error, is logged and yields null instead of an exception.
				string value = GetDefaultEmailValue(macroVariable);
				if (!string.IsNullOrWhiteSpace(value))
				{
					value = new CryptoHelper().Decrypt(value);
				}
				return value;
			}
			catch (Exception ex)
			{
				log.Error("Couldn't decrypt default email value.", ex);
				return null;
			}
		}

		public MacroContext Context { get; set; }

		/// <summary>
		/// Builds the whole result list eagerly; results follow input order, and a variable with an
		/// unknown name, a null value or a throwing resolver is simply missing from the output.
		/// </summary>
		public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
		{
			List<MacroResult> results = new List<MacroResult>();
			foreach (MacroVariable variable in variables)
			{
				try
				{
					Func<MacroVariable, string> resolveValueFunction;
					// Names absent from the map are logged at info level, not as errors, since
					// other plugins may resolve them.
					if (strategies.TryGetValue(variable.PropertyName, out resolveValueFunction))
					{
						string value = resolveValueFunction(variable);

						// A null value, such as a missing email setting, produces no result
						// instead of an empty one.
						if (value != null)
						{
							results.Add(new MacroResult()
							{
								PropertyName = variable.PropertyName,
								Format = variable.Format,
								PropertyValue = value
							});
						}
					}
					else
					{
						log.InfoFormat(
							"Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'", variable.PropertyName, PluginID, variable.Format);
					}
				}
				catch (Exception ex)
				{
					string error = string.Format("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'", variable.PropertyName, PluginID, variable.Format);
					log.Error(error, ex);
				}
			}
			return results;
		}

		/// <summary>
		/// An iterator method: the null check and the context test run only when enumeration
		/// starts, not when the method is called.
		/// </summary>
		public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			// Without GenericContext data the sequence is empty.
			if (context.GetData<GenericContext>() != null)
			{
				yield return
						new MacroDefinition("Today",
						Resources.Period_today,
						"DateTime",
						"Date", "Time");
				yield return
						new MacroDefinition("PastHour",
						Resources.Period_past_hour,
						"String", "Time");
				yield return
						new MacroDefinition("Past2Hours",
						Resources.Period_past_2_hours,
						"String",
						"Time");
				yield return
						new MacroDefinition("Past24Hours",
						Resources.Period_past_24_hours,
						"String",
						"Time");
				yield return
						new MacroDefinition("Yesterday",
						Resources.Period_yesterday,
						"String",
						"Date", "Time");
				yield return
						new MacroDefinition("Last7Days",
						Resources.Period_last_7_days,
						"String",
						"Date", "Time");
				yield return
						new MacroDefinition("DateTime",
						Resources.GenericPlugin_DateTime,
						"DateTime",
						"DateTime", "Time");
				yield return
						new MacroDefinition("Date",
						Resources.GenericPlugin_Date,
						"DateTime",
						"Date", "Time");
				// DD and DayOfMonth share one description even though DD pads to two digits and
				// DayOfMonth does not.
				yield return
						new MacroDefinition("DD",
						Resources.GenericPlugin_DD,
						"String", "Time");
				yield return
						new MacroDefinition("DayOfMonth",
						Resources.GenericPlugin_DD,
						"String", "Time");
				yield return
						new MacroDefinition("LongDate",
						Resources.GenericPlugin_LongDate,
						"String", "Time");
				yield return
						new MacroDefinition("MediumDate",
						Resources.GenericPlugin_MediumDate,
						"String", "Time");
				yield return
						new MacroDefinition("ShortDate",
						Resources.GenericPlugin_ShortDate,
						"String", "Time");
				yield return
						new MacroDefinition("Time",
						Resources.GenericPlugin_Time,
						"String", "Time");
				yield return
						new MacroDefinition("LongTime",
						Resources.GenericPlugin_LongTime,
						"String", "Time");
				yield return
						new MacroDefinition("MediumTime",
						Resources.GenericPlugin_MediumTime,
						"String", "Time");
				yield return
						new MacroDefinition("ShortTime",
						Resources.GenericPlugin_ShortTime,
						"String", "Time");
				yield return
						new MacroDefinition("DayOfWeek",
						Resources.GenericPlugin_DayOfWeek,
						"String", "Time");
				yield return
						new MacroDefinition("Day",
						Resources.GenericPlugin_Day,
						"String", "Time");
				yield return
						new MacroDefinition("AbbreviatedDayOfWeek",
						Resources.GenericPlugin_AbbreviatedDayOfWeek,
						"String", "Time");
				yield return
						new MacroDefinition("LocalDayOfWeek",
						Resources.GenericPlugin_LocalDayOfWeek,
						"String", "Time");
				yield return
						new MacroDefinition("Month",
						Resources.GenericPlugin_Month,
						"String", "Time");
                    yield return
                        new MacroDefinition("MM",
                        Resources.GenericPlugin_MM,
                        "String", "Time");
				yield return
						new MacroDefinition("HH",
						Resources.GenericPlugin_HH,
						"String", "Time");
				yield return
						new MacroDefinition("N",
						Resources.GenericPlugin_N,
						"String", "Time");
				yield return
						new MacroDefinition("S",
						Resources.GenericPlugin_S,
						"String", "Time");
				yield return
						new MacroDefinition("AbbreviatedMonth",
						Resources.GenericPlugin_AbbreviatedMonth,
						"String", "Time");
				yield return
						new MacroDefinition("MonthName",
						Resources.GenericPlugin_MonthName,
						"String", "Time");
				yield return
						new MacroDefinition("LocalMonthName",
						Resources.GenericPlugin_LocalMonthName,
						"String", "Time");
				yield return
						new MacroDefinition("DayOfYear",
						Resources.GenericPlugin_DayOfYear,
						"String", "Time");
				yield return
						new MacroDefinition("Year2",
						Resources.GenericPlugin_Year2,
						"String", "Time");
				yield return
						new MacroDefinition("Year",
						Resources.GenericPlugin_Year,
						"String", "Time");
				yield return
						new MacroDefinition("Hour",
						Resources.GenericPlugin_Hour,
						"String", "Time");
				yield return
						new MacroDefinition("Minute",
						Resources.GenericPlugin_Minute,
						"String", "Time");
				yield return
						new MacroDefinition("Second",
						Resources.GenericPlugin_Second,
						"String", "Time");
				yield return
						new MacroDefinition("AMPM",
						Resources.GenericPlugin_AMPM,
						"String", "Time");
				// The assembly metadata macros are grouped under "Default" rather than the "Time"
				// group used above.
				yield return
						new MacroDefinition("Version",
						Resources.GenericPlugin_Version,
						"String", "Default");
				yield return
						new MacroDefinition("Copyright",
						Resources.GenericPlugin_Copyright,
						"String", "Default");
				yield return
						new MacroDefinition("Release",
						Resources.GenericPlugin_Release,
						"String", "Default");
				yield return
						new MacroDefinition("Application",
						Resources.GenericPlugin_Application,
						"String", "Default");
				// Email defaults form their own group; their values come from the settings store
				// at resolve time.
				yield return
						new MacroDefinition("DefaultEmailTo",
						Resources.GenericPlugin_DefaultEmailTo,
						"String", "InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailFrom",
						Resources.GenericPlugin_DefaultEmailFrom,
						"String", "InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailCC",
						Resources.GenericPlugin_DefaultEmailCC,
						"String", "InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailSmtpAddress",
						Resources.GenericPlugin_SmtpAddress,
						"String", "InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailSmtpPort",
						Resources.GenericPlugin_SmtpPort,
						"String", "InitialAlertingSettings");
				// Declared as "Boolean", though the resolver returns the stored setting text as
				// is.
				yield return
						new MacroDefinition("DefaultEmailSmtpSSL",
						Resources.GenericPlugin_SmtpSSL,
						"Boolean", "InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailBCC",
						Resources.GenericPlugin_DefaultEmaBCC,
						"String", "InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailSenderName",
						Resources.GenericPlugin_DefaultEmalSenderName,
						"String",
						"InitialAlertingSettings");
				yield return
						new MacroDefinition("DefaultEmailSupportTLS",
						Resources.GenericPlugin_DefaultEmailSupportTLS,
						"Boolean", "InitialAlertingSettings");
			}
		}
	}
}
