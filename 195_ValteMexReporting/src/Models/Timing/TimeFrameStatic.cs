/*
 * Fixed period given by two stored dates, converted to report time through the scope; a frame with
 * neither date set is filled with today's range on Reinitalize.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Timing
{
    [DataContractAttribute]
    public class TimeFrameStatic
    {
        [DataMemberAttribute]
        public DateTime UserStart { get; set; }
        [DataMemberAttribute]
        public DateTime UserEnd { get; set; }

        public String ComputedNameShort => String.Empty;
        public String ComputedNameLong  => String.Empty;

        public DateTime GetStart(TimeFrameScope scope) => scope.ComputeReportTimeFromUTCTime(this.UserStart);
        public DateTime GetEnd(TimeFrameScope scope) => scope.ComputeReportTimeFromUTCTime(this.UserEnd);

        public void Reinitalize(TimeFrameScope scope) {
            // Both dates at their minimum mean unset; a relative Today frame supplies midnight
            // today through midnight tomorrow, which are then stored.
            if(this.UserStart == DateTime.MinValue && this.UserEnd == DateTime.MinValue) {
                var injection = new TimeFrameRelative { NamedTimeFrame = TimeFrameNames.Today };
                injection.Reinitalize(scope);
                this.UserStart = injection.GetStart(scope);
                this.UserEnd = injection.GetEnd(scope);
            }
        }
    }
}
