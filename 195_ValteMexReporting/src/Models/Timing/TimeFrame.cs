/*
 * Serializable report time frame that is either fixed dates or a period relative to now, chosen by
 * IsStatic. Start, End and the computed names forward to whichever branch is active, passing the
 * shared scope that turns anchors and stored times into report time. Reinitalize must run before
 * Start or End, since the scope is never serialized and a deserialized frame may lack its active
 * branch.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Timing {
    [DataContract]
    public class TimeFrame : ITimeFrame {
        public const TimeFrameNames DefaultSetting = TimeFrameNames.Today;

        [DataMember]
        public Guid RefId { get; set; }
        [DataMember]
        public String DisplayName { get; set; }
        [DataMember]
        public Boolean IsStatic { get; set; }
        [DataMember]
        public TimeFrameRelative Relative { get; set; }
        [DataMember]
        public TimeFrameStatic Static { get; set; }
        /// <summary>
        /// Not serialized; stays null until Reinitalize creates it.
        /// </summary>
        internal TimeFrameScope Scope { get; set; }

        public String ComputedNameShort => this.IsStatic ? this.Static.ComputedNameShort : this.Relative.ComputedNameShort;
        public String ComputedNameLong  => this.IsStatic ? this.Static.ComputedNameLong : this.Relative.ComputedNameLong;
        public DateTime Start           => this.IsStatic ? this.Static.GetStart(this.Scope) : this.Relative.GetStart(this.Scope);
        public DateTime End             => this.IsStatic ? this.Static.GetEnd(this.Scope) : this.Relative.GetEnd(this.Scope);

        public void Reinitalize() {
            this.Scope = this.Scope ?? new TimeFrameScope();

            if(this.IsStatic) {
                this.Static = this.Static ?? new TimeFrameStatic();
                this.Static.Reinitalize(this.Scope);
            }
            else {
                this.Relative = this.Relative ?? new TimeFrameRelative();
                this.Relative.Reinitalize(this.Scope);
            }
        }
    }
}
