/*
 * Helpers on report models: copying cell styling, building a one-section report from a single
 * configuration, cloning a data-contract object by a serialization round-trip, and producing the
 * display text of a time frame. FormatTimeFrame reinitializes the frame first. It then picks
 * resource date formats by whether the frame is static, by its named frame, or by its relative
 * unit and count.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Extensions
{
    using ValteMex.Reporting.Models;
    using ValteMex.Reporting.Models.Data;
    using ValteMex.Reporting.Models.Layout;
    using ValteMex.Reporting.Models.Selection;
    using ValteMex.Reporting.Models.Styles;
    using ValteMex.Reporting.Models.Timing;
    using ValteMex.Reporting.Properties;
    using Newtonsoft.Json;
    using System.Web;

    public static class StaticMethods
    {
        /// <summary>
        /// Border, padding and font are rebuilt as new objects, so the copy shares none of them
        /// with the source, and a null part stays null; the other properties are assigned directly,
        /// and src itself must not be null.
        /// </summary>
        public static CellStyling DeepCopy(this CellStyling src)
        {
            var dest = new CellStyling();
            dest.Borders = (src.Borders == null) ? null : new BorderStyling()
                {
                    Top = src.Borders.Top,
                    Right = src.Borders.Right,
                    Bottom = src.Borders.Bottom,
                    Left = src.Borders.Left
                };
            dest.Padding = (src.Padding == null) ? null : new PaddingStyling()
                {
                    Top = src.Padding.Top,
                    Right = src.Padding.Right,
                    Bottom = src.Padding.Bottom,
                    Left = src.Padding.Left
                };
            dest.Font = (src.Font == null) ? null : new FontStyling()
                {
                    DisplayName = src.Font.DisplayName,
                    Boldface = src.Font.Boldface,
                    Italics = src.Font.Italics,
                    RefId = src.Font.RefId,
                    PxHeight = src.Font.PxHeight,
                    Color = src.Font.Color,
                    FontName = src.Font.FontName
                };
            dest.BackgroundColor = src.BackgroundColor;
            dest.DisplayName = src.DisplayName;
            dest.RefId = src.RefId;
            dest.TextAlign = src.TextAlign;
            dest.ZebraBackgroundColor = src.ZebraBackgroundColor;
            return dest;
        }
        /// <summary>
        /// Page, the single column and the single cell all take the given width, and each section,
        /// column and cell gets a fresh Guid. The cell refers to the configuration by its RefId, or
        /// to Guid.Empty when the configuration is null.
        /// </summary>
        public static Report ReportFromConfiguration(this ConfigurationData configuration, string renderProvider, int width)
        {
            return new Report()
            {
                PageLayout = new PageLayout() { Width = width },
                Configs = new[] { configuration },
                Sections = new[] { new Section() {
                    RefId = Guid.NewGuid(),
                    Columns = new[]{
                        new SectionColumn(){ 
                            RefId = Guid.NewGuid(), 
                            PixelWidth = width, 
                            Cells = new[] { new SectionCell
                                    () { 
                                        RefId =Guid.NewGuid(), 
                                        ConfigId = (configuration == null ? new Guid() : configuration.RefId),
                                        RenderProvider  = renderProvider}
                                    }
                            }
                        }}
                    }
            };
        }
        internal static T Clone<T>(this T source)
        {
            if (source == null) return default(T);
            // The runtime type is serialized, so the copy keeps the source's actual derived type.
            // The graph may hold up to int.MaxValue items, and the last true preserves object
            // references, so shared or cyclic references are rebuilt as shared.
            var serializer = new DataContractSerializer(source.GetType(), null, int.MaxValue, false, true, null);
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, source);
                // Rewinds the stream so ReadObject starts at the written data rather than at its
                // end.
                ms.Position = 0;
                return (T)serializer.ReadObject(ms);
            }
        }

        internal static string FormatTimeFrame(this TimeFrame timeFrame)
        {
            timeFrame.Reinitalize();
            CultureInfo currentCulture = new CultureInfo(Resources.CurrentCultureName);
            // One millisecond is taken off End before display, so a frame ending at 00:00 on a day
            // shows the previous day's 23:59:59.999 in whichever format is chosen.
            var end = timeFrame.End.AddMilliseconds(-1);
            string period = string.Empty;

            // Static frames always show start and end in the custom-period format with a UTC
            // suffix, whatever their named or relative settings.
            if (timeFrame.IsStatic)
            {
                period = String.Format("({0} - {1} UTC)", timeFrame.Start.ToString(Resources.TimeFrameFormatCustomPeriod, currentCulture), end.ToString(Resources.TimeFrameFormatCustomPeriod, currentCulture));
                return String.Format(Resources.ReportingLIBCODE_PS0_1, timeFrame.DisplayName, period);
            }

            // Deferred, so the full date-and-time text is built only by the branches that choose
            // it.
            Func<String> formatFullTime = () =>
            {
                string dateAndTime = String.Format("({0} - {1})", timeFrame.Start.ToString(Resources.TimeFrameFormatFullTimePart1, currentCulture), end.ToString(Resources.TimeFrameFormatFullTimePart2, currentCulture));
                return String.Format(Resources.ReportingLIBCODE_PS0_1, timeFrame.DisplayName, dateAndTime);
            };

            // Hours, minutes and seconds use the full date-and-time format, as do a one-day
            // relative span and the past-hour, last-2-hours and last-24-hours names. Today and
            // Yesterday show only the end date. Anything else, for example a relative span of 3
            // days, falls through to the week-style range below.
            switch (timeFrame.Relative.NamedTimeFrame)
            {
                case TimeFrameNames.NotSpecified:
                    switch (timeFrame.Relative.Unit)
                    {
                        case TimeUnit.Hour:
                        case TimeUnit.Minute:
                        case TimeUnit.Second:
                            return formatFullTime();
                        case TimeUnit.Day:
                            if (timeFrame.Relative.UnitCount == 1) return formatFullTime();
                            break;
                    }
                    break;
                case TimeFrameNames.PastHour:
                case TimeFrameNames.Last2Hours:
                case TimeFrameNames.Last24Hours:
                    return formatFullTime();
                case TimeFrameNames.Today:
                case TimeFrameNames.Yesterday:
                    period = String.Format("({0})", end.ToString(Resources.TimeFrameFormatYesterday, currentCulture));
                    return String.Format(Resources.ReportingLIBCODE_PS0_1, timeFrame.DisplayName, period);
            }

            period = String.Format("({0} - {1})", timeFrame.Start.ToString(Resources.TimeFrameFormatThisWeekPart1, currentCulture), end.ToString(Resources.TimeFrameFormatThisWeekPart2, currentCulture));
            return String.Format(Resources.ReportingLIBCODE_PS0_1, timeFrame.DisplayName, period);
        }
    }
}
