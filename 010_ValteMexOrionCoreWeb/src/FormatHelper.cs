/*
 * Formats monitoring values into HTML fragments and display strings: threshold-coloured
 * percentages, response times and error counts, utilization bars, status texts, tool launch icons
 * and their attribute strings, dates, relative "time ago" text, escaped JavaScript strings, and
 * long words with break points inserted. The threshold methods follow one pattern: the error limit
 * is checked before the warning limit, and higherValueIsBetter reverses the direction of both
 * checks. The Utilization wrappers fill in the limits 90 and 80 when none are given.
 * MakeBreakableString uses breakingpattern to split the input into tags and text runs. It passes
 * one counter through AddBreakable, which whitespace and block tags reset. The string date
 * overloads parse their input first and then use the DateTime overloads, which add the date to the
 * time text when needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using ValteMex.Orion.Core.Strings;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Core.Web
{
    public static class FormatHelper
    {
        /// <summary>
        /// Tick count of 1970-01-01 00:00 UTC. ToJsonTicks subtracts it and divides by 10000 to get
        /// milliseconds since that instant.
        /// </summary>
        private static readonly long UnixEpochTicks = (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;

        /// <summary>
        /// Placeholder {0} is the CSS state class (critical, warning or normal) and {1} is the fill
        /// width, rounded to whole pixels by the "0" format. {2} is the outer width. BarImage has
        /// no outer width and adds the inline class.
        /// </summary>
        private const string BarImageWithBkg = @"<div class=""utilization-bar {0}"" style=""width: {2}px;""><div class=""progress"" style=""width:{1:0}px;""></div></div>";
        private const string BarImage = @"<div class=""utilization-bar inline {0}""><div class=""progress"" style=""width:{1:0}px;""></div></div>";

        /// <summary>
        /// Placeholder {0} is raw attribute text placed inside the img tag, such as the output of
        /// GetNodeParamString. {1} is used as both the status-bar text and the alt text. {2} is the
        /// application value, formatted as its enum name after "SWTOOL:". {3} is the image file
        /// name.
        /// </summary>
        private const string ToolsetFormatString = @"<a href="""" onclick=""return false;""><img {0} onmouseout=""javascript:status=''; return false;"" onmouseover=""javascript:status='{1}'; return true;"" onclick=""javascript:DoAction('SWTOOL:{2}', '');"" alt=""{1}"" src=""/NetPerfMon/images/{3}"" border=""0""></a>";

        private const bool DefaultAlwaysDisplayDate = false;
        private const bool DefaultHigherValueIsBetter = false;

        /// <summary>
        /// Uses the lower-is-better direction, so values above the limits are flagged.
        /// </summary>
        public static string GetPercentFormat(double value, double errorLimit, double warningLimit)
        {
            return GetPercentFormat(value, errorLimit, warningLimit, DefaultHigherValueIsBetter);
        }

        /// <summary>
        /// A value beyond the error limit is shown in bold red, a value beyond only the warning
        /// limit in plain red, and any other value without markup. The {0:0} format rounds to a
        /// whole number. Example, lower-is-better with limits 90 and 80: 95 is bold red
        /// "95&amp;nbsp;%", 85 is red, and 84.6 is plain "85&amp;nbsp;%". A value equal to a limit
        /// does not pass it, so 90 is red but not bold.
        /// </summary>
        public static string GetPercentFormat(double value, double errorLimit, double warningLimit, bool higherValueIsBetter)
        {
            // A negative value counts as "no data" and produces no text at all.
            if (value < 0)
            {
                return string.Empty;                
            }

            string formatString;
            if ((higherValueIsBetter && value < errorLimit) || (!higherValueIsBetter && value > errorLimit))
            {
                formatString = "<font color=\"red\"><b>{0:0}&nbsp;%</b></font>";
            }
            else if ((higherValueIsBetter && value < warningLimit) || (!higherValueIsBetter && value > warningLimit))
            {
                formatString = "<font color=\"red\">{0:0}&nbsp;%</font>";
            }
            else
            {
                formatString = "{0:0}&nbsp;%";
            }

            return string.Format(formatString, value);
        }

        /// <summary>
        /// Null limits become 90 (error) and 80 (warning), in the lower-is-better direction.
        /// </summary>
        public static string GetPercentUtilization(double value, double? errorLimit, double? warningLimit)
        {
            return GetPercentFormat(value, errorLimit.GetValueOrDefault(90), warningLimit.GetValueOrDefault(80));
        }

        /// <summary>
        /// Draws a 100 px bar with a background, so one percent is one pixel.
        /// </summary>
        public static string GetPercentBarFormat(double value, double errorLimit, double warningLimit)
        {
            return GetPercentBarFormat(value, errorLimit, warningLimit, DefaultHigherValueIsBetter);
        }

        /// <summary>
        /// The value is clamped to 0..100 so that the fill can never be wider than the bar. The
        /// state class is chosen the same way as in GetPercentFormat.
        /// </summary>
        public static string GetPercentBarFormat(double value, double errorLimit, double warningLimit, int width, bool higherValueIsBetter, bool bkg)
        {
            if (value < 0)
            {
                value = 0;
            }
            if (value > 100)
            {
                value = 100;
            }

            string color;
            if ((higherValueIsBetter && value < errorLimit) || (!higherValueIsBetter && value > errorLimit))
            {
                color = @"critical";
            }
            else if ((higherValueIsBetter && value < warningLimit) || (!higherValueIsBetter && value > warningLimit))
            {
                color = @"warning";
            }
            else
            {
                color = @"normal";
            }

            // Scaling comes after the class is chosen, so the limits are compared with the
            // percentage and not with pixels. Example: 45 % at width 200 gives 200 * 45 / 100 = 90
            // px. If width is zero or negative, the percentage itself is used as the pixel width.
            if (width > 0)
            {
                value = width * value / 100;
            }

            // With bkg set, the outer div gets the explicit width. Without it, the inline template
            // is used and the width is not written.
            if (bkg)
                return string.Format(BarImageWithBkg, color, value, width);
            return string.Format(BarImage, color, value);
        }

        public static string GetPercentBarFormat(double value, double errorLimit, double warningLimit, bool higherValueIsBetter)
        {
            return GetPercentBarFormat(value, errorLimit, warningLimit, 100, higherValueIsBetter, true);
        }

        /// <summary>
        /// Null limits become 90 and 80, and the bar is 100 px with a background.
        /// </summary>
        public static string GetPercentUtilizationBar(double value, double? errorLimit, double? warningLimit)
        {
            return GetPercentBarFormat(value, errorLimit.GetValueOrDefault(90), warningLimit.GetValueOrDefault(80));
        }

        /// <summary>
        /// Resources.TimeFormat_Ms is first put inside the font tags as an argument, and arguments
        /// are not parsed as formats, so its placeholder is still there for the final string.Format
        /// with the value. The default limits are 500 and 300, and a limit is only passed when it
        /// is exceeded. Example: 400 is red, 600 is bold red, and 500 is only red.
        /// </summary>
        public static string GetResponseTime(double value, double? errorLimit, double? warningLimit)
        {
            // A negative time means there was no response. It is shown as the bold red
            // Resources.TimeFormat_NoResponse text, and no number is shown.
            if (value < 0)
            {
                return string.Format("<font color=\"red\"><b>{0}</b></font>", Resources.TimeFormat_NoResponse);
            }

            string formatString;
            if (value > errorLimit.GetValueOrDefault(500))
            {
                formatString = string.Format("<font color=\"red\"><b>{0}</b></font>", Resources.TimeFormat_Ms);
            }
            else if (value > warningLimit.GetValueOrDefault(300))
            {
                formatString = string.Format("<font color=\"red\">{0}</font>", Resources.TimeFormat_Ms);
            }
            else
            {
                formatString = Resources.TimeFormat_Ms;
            }

            return string.Format(formatString, value);
        }

        /// <summary>
        /// The default limits are 10000 and 2000. The "#,##0" format rounds to a whole number and
        /// uses the current culture's group separator, and unit follows after one space. Example
        /// with en-US settings: 12345.6 with unit "errors" gives bold red "12,346 errors".
        /// </summary>
        public static string GetErrorsDiscardsFormat(double value, double? errorLimit, double? warningLimit, string unit)
        {
            if (value < 0)
            {
                return string.Empty;                  
            }

            string formatString;
            if (value > errorLimit.GetValueOrDefault(10000))
            {
                formatString = "<font color=\"red\"><b>{0:#,##0} {1}</b></font>";
            }
            else if (value > warningLimit.GetValueOrDefault(2000))
            {
                formatString = "<font color=\"red\">{0:#,##0} {1}</font>";
            }
            else
            {
                formatString = "{0:#,##0} {1}";
            }

            return string.Format(formatString, value, unit);
        }

        /// <summary>
        /// The int is cast to ObjectStatus. Any number that matches none of the listed cases gets
        /// the same Unknown text as ObjectStatus.Unknown.
        /// </summary>
        public static string GetStatusText(int statusNum)
        {
            switch ((ObjectStatus) statusNum)
            {
                case ObjectStatus.Unknown:
                    return Resources.StatusDesc_Unknown;
                case ObjectStatus.Up:
                    return Resources.StatusDesc_Up;
                case ObjectStatus.Down:
                    return Resources.StatusDesc_Down;
                case ObjectStatus.Warning:
                    return Resources.StatusDesc_Warning;
                case ObjectStatus.Shutdown:
                    return Resources.StatusDesc_Shutdown;
                case ObjectStatus.Testing:
                    return Resources.StatusDesc_Testing;
                case ObjectStatus.Dormant:
                    return Resources.StatusDesc_Dormant;
                case ObjectStatus.NotPresent:
                    return Resources.StatusDesc_NotPresent;
                case ObjectStatus.LowerLayerDown:
                    return Resources.StatusDesc_LowerLayerDown;
                case ObjectStatus.Unmanaged:
                    return Resources.StatusDesc_Unmanaged;
                case ObjectStatus.Unplugged:
                    return Resources.StatusDesc_Unplugged;
                case ObjectStatus.External:
                    return Resources.StatusDesc_External;
                case ObjectStatus.Unreachable:
                    return Resources.StatusDesc_Unreachable;
                case ObjectStatus.Critical:
                    return Resources.StatusDesc_Critical;
                default:
                    return Resources.StatusDesc_Unknown;
            }
        }

        /// <summary>
        /// BandwidthGauge, Ping and Traceroute all use ToolsetFormatString, and paramString goes
        /// into the img tag as raw attribute text. The other three cases build plain links and
        /// encode paramString. RemoteDesktop URL-encodes it for the query string and then
        /// attribute-encodes it; Telnet and WebBrowser only attribute-encode it. Any other
        /// application returns an empty string.
        /// </summary>
        public static string GetSWToolsetIcon(SWToolsetApp application, string paramString)
        {
            switch (application)
            {
                case SWToolsetApp.BandwidthGauge:
                    return string.Format(ToolsetFormatString, paramString, Resources.LIBCODE_VB0_10, application, "Small.Gauge.png");
                case SWToolsetApp.Ping:
                    return string.Format(ToolsetFormatString, paramString, "Launch ValteMex PING", application, "Small.Ping.gif");
                case SWToolsetApp.Traceroute:
                    return string.Format(ToolsetFormatString, paramString, "Launch ValteMex TraceRoute", application, "Small.TraceRoute.gif");

                case SWToolsetApp.RemoteDesktop:
                    return string.Format(@"<a target=""_blank"" href=""/NetPerfMon/RemoteDesktop.asp?Server={0}""><img alt=""Remote Desktop"" src=""/NetPerfMon/images/Small.RDP.gif"" border=""0""></a>", HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(paramString)));
                case SWToolsetApp.Telnet:
                    return string.Format(@"<a href=""telnet://{0}""><img alt=""Telnet to {0}"" src=""/NetPerfMon/images/Small.Telnet.gif"" border=""0""></a>", HttpUtility.HtmlAttributeEncode(paramString));
                case SWToolsetApp.WebBrowser:
                    return string.Format(@"<a target=""_blank"" href=""http://{0}""><img alt=""Browse to {0}"" src=""/NetPerfMon/images/Small.Goto.gif"" border=""0""></a>", HttpUtility.HtmlAttributeEncode(paramString));

                default:
                    return string.Empty;
            }
        }

        public static string GetNodeParamString(string ipAddress, string dns, string sysName, string community)
        {
            if (dns == null)
            {
                throw new ArgumentNullException("dns");
            }

            string paramString = string.Format("IP=\"{0}\" ", HttpUtility.HtmlAttributeEncode(ipAddress));

            var nodeHostName = dns.Trim();

            if (string.IsNullOrEmpty(nodeHostName))
            {
                nodeHostName = (sysName ?? "").Trim();
            }

            if (!string.IsNullOrEmpty(nodeHostName))
            {
                paramString += string.Format("NodeHostName=\"{0}\" ", HttpUtility.HtmlAttributeEncode(nodeHostName));
            }

            paramString += string.Format("Community=\"{0}\" ", HttpUtility.HtmlAttributeEncode(GetGuidParamString(community)));

            return paramString;
        }

        /// <summary>
        /// The doubled braces are escapes, so the value ends up inside literal braces. The outer
        /// Format returns the inner string unchanged. A null string gives "GUID{}".
        /// </summary>
        public static string GetGuidParamString(string guid)
        {
            return string.Format("{0}", string.Format("GUID{{{0}}}", guid));
        }

        /// <summary>
        /// The Guid is written in its default hyphenated form.
        /// </summary>
        public static string GetGuidParamString(Guid guid)
        {
            return string.Format("{0}", string.Format("GUID{{{0}}}", guid));
        }

        /// <summary>
        /// Adds the encoded IFName and IFIndex after the node attributes, and keeps the trailing
        /// space.
        /// </summary>
        public static string GetInterfaceParamString(string ipAddress, string dns, string sysName, string community, 
            string ifName, string ifIndex)
        {
            return GetNodeParamString(ipAddress, dns, sysName, community) +
                string.Format("IFName=\"{0}\" IFIndex=\"{1}\" ", HttpUtility.HtmlAttributeEncode(ifName), HttpUtility.HtmlAttributeEncode(ifIndex));
        }

        /// <summary>
        /// Looks up the resource key "Property_Name_" plus the property. ResourceManager.GetString
        /// returns null for a missing key, and in that case the raw property name is returned.
        /// </summary>
        public static string GetPropertyName(string property)
        {
            string propName = Resources.ResourceManager.GetString(string.Format("Property_Name_{0}", property));
            if (propName == null)
            {
                return property;
            }

            return propName;
        }

        /// <summary>
        /// The value is converted to UTC first, so a Local or Unspecified time is shifted by the
        /// machine's offset. Dividing by 10000 turns 100 ns ticks into milliseconds, truncating
        /// toward zero. Example: 1970-01-01 00:00:01 UTC is 10,000,000 ticks after the epoch, which
        /// gives 1000. Earlier dates give negative results.
        /// </summary>
        public static long ToJsonTicks(this DateTime value)
        {
            return (value.ToUniversalTime().Ticks - UnixEpochTicks) / 10000L;
        }

        /// <summary>
        /// A null input stays null and is not turned into 0.
        /// </summary>
        public static long? ToJsonTicks(this DateTime? value)
        {
            return value != null ? ToJsonTicks(value.Value) : default(long?);
        }

        /// <summary>
        /// Returns a new array and leaves the input array unchanged. A null array throws when its
        /// Length is read.
        /// </summary>
        public static IEnumerable<string> ToHtmlEncodeString(this string[] data)
        {
            var newdata = new string[data.Length];

            for (int i = 0; i < data.Length; i++)
            {
                newdata[i] = System.Web.HttpUtility.HtmlEncode(data[i]);
            }

            return newdata;
        }

        /// <summary>
        /// Writes a two-digit day, the current culture's abbreviated month name and a four-digit
        /// year, joined by hyphens.
        /// </summary>
        public static string FormatMediumDate(DateTime date)
        {
            return date.ToString(@"dd-MMM-yyyy");
        }

        /// <summary>
        /// Uses the 24-hour clock when the culture's short time pattern starts with "H", and
        /// otherwise a 12-hour clock with the culture's AM/PM designator. Only the first character
        /// of the pattern is checked.
        /// </summary>
        public static string FormatToLocalTime(DateTime date)
        {
            if (Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern.StartsWith(@"H", StringComparison.InvariantCulture))
            {
                return date.ToString(@"HH:mm");
            }
            
            return date.ToString(@"hh:mm tt");
        }

        public static string FormatDateTime(DateTime dateTime)
        {
            return FormatDateTime(dateTime, DefaultAlwaysDisplayDate);
        }

        /// <summary>
        /// DateTime.MinValue counts as "no value" and gives an empty string. A date on the local
        /// machine's today shows only the time, unless alwaysDisplayDate is set. The date part is
        /// compared without any Kind conversion.
        /// </summary>
        public static string FormatDateTime(DateTime dateTime, bool alwaysDisplayDate)
        {
            if (dateTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            if (dateTime.Date == DateTime.Today && !alwaysDisplayDate)
            {
                return FormatToLocalTime(dateTime);
            }
            return FormatMediumDate(dateTime) + @" " + FormatToLocalTime(dateTime);
        }

        /// <summary>
        /// Parses with the current culture first. If that fails, the text is read as an OLE
        /// Automation day number in the invariant culture. A conversion failure returns the Unknown
        /// status text. A null string converts to 0, so it formats as the OLE Automation base date
        /// and not as Unknown.
        /// </summary>
        public static string FormatDateTime(string date, bool alwaysDisplayDate)
        {
            DateTime dateTime = default(DateTime);
            if (!(DateTime.TryParse(date, out dateTime)))
            {
                try
                {
                    dateTime = DateTime.FromOADate(Convert.ToDouble(date, CultureInfo.InvariantCulture));
                }
                catch
                {
                    return Resources.StatusDesc_Unknown;
                }
            }
            return FormatDateTime(dateTime, alwaysDisplayDate);
        }

        public static string FormatDateTime(string date)
        {
            return FormatDateTime(date, DefaultAlwaysDisplayDate);
        }

        /// <summary>
        /// Only exactly 1 uses Resources.LIBCODE_VB0_5. Every other count, including 0 and negative
        /// counts, uses Resources.LIBCODE_VB0_6.
        /// </summary>
        public static string FormatDays(int days)
        {
            if (days == 1)
            {
                return string.Format(Resources.LIBCODE_VB0_5, days);

            }
            return string.Format(Resources.LIBCODE_VB0_6, days);
        }

        /// <summary>
        /// Text that is not an integer gives an empty string, not a days text.
        /// </summary>
        public static string FormatDays(string days)
        {
            int iDays = 0;
            if (!int.TryParse(days, out iDays))
            {
                return string.Empty;
            }
            return FormatDays(iDays);
        }

        /// <summary>
        /// Copies text one character at a time. A break marker is inserted before a character when
        /// ctr has reached MAX and both that character and the one before it are letters or digits.
        /// ctr is passed by ref so that the count carries on across text segments split by inline
        /// tags. Whitespace sets ctr to -1, and the increment below brings it to 0, so the
        /// whitespace itself is not counted. Example: with ctr at 0, "abcdefghijklmno" becomes
        /// "abcdefghij", the marker, then "klmno".
        /// </summary>
        private static void AddBreakable(StringBuilder sb, string text, bool isIE6, ref int ctr)
        {
            int iSrc = 0;
            int cSrc = text.Length;
            const int MAX = 10;
            char chSep;
            // Starting chLast at a letter makes the first character of a segment count as
            // following a letter. So a run carried over from a previous segment can get a break
            // right at the start of the new one.
            char chLast = 'a';

            while (iSrc < cSrc)
            {
                chSep = text[iSrc];
                if (char.IsWhiteSpace(chSep))
                {
                    ctr = -1;
                }
                else
                {
                    // Punctuation blocks a break but does not reset ctr. The break therefore moves
                    // to the next pair of letters or digits.
                    if (ctr >= MAX && char.IsLetterOrDigit(chSep) && char.IsLetterOrDigit(chLast))
                    {
                        //note: win10 doew not render <wbr>, only in old IE (6,7...) so adding second UTF-8 char to break lines in new IE browsers
                        sb.Append(isIE6 ? "<wbr>" : "\u200B");
                        ctr = 0;
                    }
                }
                chLast = chSep;
                sb.Append(chSep);
                ctr++;
                iSrc++;
            }
        }

        public static string MakeBreakableString(string text)
        {
            return MakeBreakableString(text, false);
        }

        /// <summary>
        /// Text with no '&lt;' goes straight to AddBreakable. Otherwise each tag match is copied
        /// unchanged, and an opening or closing td, table, br, div or p tag resets the counter,
        /// because it starts a new line. A lone '&lt;' has Length 1, so it is handled as text. A
        /// null text throws at IndexOf.
        /// </summary>
        public static string MakeBreakableString(string text, bool isIE6)
        {
            StringBuilder sb = new StringBuilder();
            int ctr = 0;

            if (text.IndexOf('<') >= 0) //if there are some tags
            {
                foreach (Match m in breakingpattern.Matches(text))
                {
                    if (m.Value.StartsWith(@"<") && m.Value.Length > 1)
                    {
                        sb.Append(m.Value);

                        string tag = m.Groups[1].Success
                            ? m.Groups[1].Value
                            : m.Groups[2].Value;

                        if (breakingtags.Contains(tag.ToLowerInvariant()))
                        {
                            ctr = 0;
                        }
                    }
                    else
                    {
                        AddBreakable(sb, m.Value, isIE6, ref ctr);
                    }
                }
            }
            else
            {
                AddBreakable(sb, text, isIE6, ref ctr);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only "\n" is replaced, so "\r\n" becomes "\r&lt;br /&gt;".
        /// </summary>
        public static string ConvertNewLinesToBr(string text)
        {
            return text.Replace("\n", "<br />");
        }

        /// <summary>
        /// The backslash entry has to run before the others, or the backslashes they add would be
        /// doubled. This relies on the Dictionary returning entries in insertion order, which it
        /// does when nothing has been removed, but its contract does not promise that. Newline and
        /// tab become a backslash followed by the literal character, not the "\n" or "\t" escape
        /// sequences.
        /// </summary>
        private static readonly IDictionary<string, string> _replacements =
            new Dictionary<string, string>
            {
                {"\\", "\\\\"},
                {"'", @"\'"},
                {"\"", "\\\""},
                {"\n", @"\" + "\n"},
                {"\t", @"\" + "\t"}
            };

        /// <summary>
        /// Null or empty input is returned as it is. Example: It's "ok" becomes It\'s \"ok\".
        /// </summary>
        public static string CleanJSString(string jsString)
        {
            if (string.IsNullOrEmpty(jsString))
            {
                return jsString;
            }

            var sb = new StringBuilder(jsString);

            foreach (KeyValuePair<string, string> replacement in _replacements)
            {
                sb.Replace(replacement.Key, replacement.Value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Alternatives in order: an opening tag with its name in group 1, a closing tag with its
        /// name in group 2, a run of text without '&lt;', or a single '&lt;' that does not start a
        /// valid tag. For example, "a &lt; b" splits into "a ", "&lt;" and " b".
        /// </summary>
        private static Regex breakingpattern = new Regex(@"\<([A-Za-z][A-Za-z0-9_]*)[^>]*>|</([A-Za-z][A-Za-z0-9_]*)[^>]*>|[^<]+|\<");
        /// <summary>
        /// The names are lowercase and are compared against ToLowerInvariant tag names, so matching
        /// ignores case.
        /// </summary>
        private static List<string> breakingtags = new List<string>(new [] { @"td", @"table", @"br", @"div", @"p" });

        /// <summary>
        /// Both times are moved to local time unless they are already Local. ToLocalTime treats an
        /// Unspecified value as UTC. textsOverride replaces the whole dictionary, so it needs every
        /// key that the difference can reach, or the lookup throws KeyNotFoundException.
        /// nowOverride replaces the current clock reading.
        /// </summary>
        public static string FormatToTimeAgo(DateTime eventDate, DateTime? nowOverride = null, Dictionary<string, string> textsOverride = null)
        {
            var now = DateTime.Now;
            if (nowOverride.HasValue)
            {
                now = nowOverride.Value.Kind == DateTimeKind.Local ? nowOverride.Value : nowOverride.Value.ToLocalTime();
            }

            var suppliedValue = (eventDate.Kind == DateTimeKind.Local ? eventDate : eventDate.ToLocalTime());

            var text = new Dictionary<string, string>
            {
                { "justNow", Resources2.TimeAgoFormat_justNow },
                { "second", Resources2.TimeAgoFormat_second },
                { "seconds", Resources2.TimeAgoFormat_seconds },
                { "minute", Resources2.TimeAgoFormat_minute },
                { "minutes", Resources2.TimeAgoFormat_minutes },
                { "hour", Resources2.TimeAgoFormat_hour },
                { "hours", Resources2.TimeAgoFormat_hours },
                { "day", Resources2.TimeAgoFormat_day },
                { "days", Resources2.TimeAgoFormat_days },
                { "month", Resources2.TimeAgoFormat_month },
                { "months", Resources2.TimeAgoFormat_months },
                { "year", Resources2.TimeAgoFormat_year },
                { "years", Resources2.TimeAgoFormat_years }
            };

            if (textsOverride != null)
            {
                text = textsOverride;
            }

            return StringifyTheTimeAgoDiff(now - suppliedValue, text);
        }

        /// <summary>
        /// Each unit is truncated toward zero, and the bands are checked from the smallest up.
        /// Examples: 30 s uses "seconds" with 30, 60 s is "minute", 100 s uses "minutes" with 1,
        /// and 50 min is "hour". 30 h is "day", 40 h uses "days" with 1, 40 days is "month", 100
        /// days uses "months" with floor(100/30) = 3, 400 days is "year", and 800 days uses "years"
        /// with 2. A future event gives a negative difference, which falls into the "seconds" band
        /// with a negative count.
        /// </summary>
        private static string StringifyTheTimeAgoDiff(TimeSpan diff, Dictionary<string, string> text) 
        {
            int seconds = (int)diff.TotalSeconds;
            int minutes = (int)diff.TotalMinutes;
            int hours = (int)diff.TotalHours;
            int days = (int)diff.TotalDays;

            if (seconds == 0)
            {
                return text["justNow"];
            }
            if (seconds == 1)
            {
                return text["second"];
            }
            if (seconds < 45)
            {
                return string.Format(text["seconds"], seconds);
            }
            if (seconds < 90)
            {
                return text["minute"];
            }
            if (minutes < 45)
            {
                return string.Format(text["minutes"], minutes);
            }
            if (minutes < 90)
            {
                return text["hour"];
            }
            if (hours < 24)
            {
                return string.Format(text["hours"], hours);
            }
            if (hours < 36)
            {
                return text["day"];
            }
            if (days < 30)
            {
                return string.Format(text["days"], days);
            }
            if (days < 50)
            {
                return text["month"];
            }
            if (days < 345)
            {
                return string.Format(text["months"], Math.Floor(diff.TotalDays / 30));
            }
            if (days < 500)
            {
                return text["year"];
            }
            return string.Format(text["years"], Math.Floor(diff.TotalDays / 365));
        }
    }
}
