/*
 * Supplies named values for macro expansion in report queries. MacroContext holds one macro's
 * name, value and formatting function, and these are set only through its constructor. The factory
 * builds the default context with FromTime, ToTime and their UTC counterparts from a report time
 * frame. A bound that is missing falls back to an instant captured once in the static DefaultDate.
 */
using System;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    class MacroContext : IMacroContext
    {
        internal MacroContext(string name, object value, Func<object, string> formattingFunction)
        {
            this.Name = name;
            this.Value = value;
            this.FormattingFunction = formattingFunction;
        }

        public string Name
        {
            get;
            private set;
        }

        public Func<object, string> FormattingFunction
        {
            get;
            private set;
        }

        public object Value
        {
            get;
            private set;
        }
    }

    static class MacroProcessingContextFactory
    {
        internal static DateTime? DefaultDate { get; set; }

        internal static IMacroProcessorContext GetDefaultMacroProcessingContext(DateTime? startTimeFrame, DateTime? endTimeFrame)
        {
            // DefaultDate is static and set only once, so every later call without a time frame
            // reuses the same instant rather than the current time.
            if (!DefaultDate.HasValue)
                DefaultDate = DateTime.Now;

            // A missing start defaults to one hour before DefaultDate, and a missing end defaults
            // to DefaultDate itself. With no time frame this gives a one-hour window ending at
            // DefaultDate.
            var fromTime = startTimeFrame.HasValue ? startTimeFrame.Value : DefaultDate.Value - new TimeSpan(1, 0, 0);
            var toTime = endTimeFrame.HasValue ? endTimeFrame.Value : DefaultDate.Value;

            // ToUniversalTime converts Local and Unspecified values as local time and leaves Utc
            // values unchanged, so the UTC macros depend on the Kind of the time frame's values.
            var fromTimeUtc = fromTime.ToUniversalTime();
            var toTimeUtc = toTime.ToUniversalTime();

            return new MacroProcessingContext(new List<IMacroContext>()
                                                  {
                                                      new MacroContext("FromTime", fromTime, MacroProcessingContext.DefaultFormattingDateTime),
                                                      new MacroContext("ToTime", toTime, MacroProcessingContext.DefaultFormattingDateTime),
                                                      new MacroContext("FromTimeUTC", fromTimeUtc, MacroProcessingContext.DefaultFormattingDateTime),
                                                      new MacroContext("ToTimeUTC", toTimeUtc, MacroProcessingContext.DefaultFormattingDateTime),
                                                  });
        }
    }
}
