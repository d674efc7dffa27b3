using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    /// <summary>
    /// Thresholds model.
    /// </summary>
    [DataContract(Name = "Threshold")]
    public class Threshold
    {
        /// <summary>
        /// Gets/Sets Id of threshold.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Gets/Sets instance id of object.
        /// </summary>
        [DataMember]
        public int InstanceId { get; set; }

        /// <summary>
        /// Gets/Sets name of threshold.
        /// </summary>
        [DataMember]
        public string ThresholdName { get; set; }

        /// <summary>
        /// Gets/Sets type of threshold computation.
        /// </summary>
        [DataMember]
        public ThresholdType ThresholdType { get; set; }

        /// <summary>
        /// Gets/Sets operator used for threshold check.
        /// Eg. Warning &gt; 10 or Critical &lt; 3.
        /// </summary>
        [DataMember]
        public ThresholdOperatorEnum ThresholdOperator { get; set; }

        /// <summary>
        /// Gets/Sets computed warning value of threshold.
        /// </summary>
        [DataMember]
        public double? Warning { get; set; }

        /// <summary>
        /// Gets/Sets computed critical value of threshold.
        /// </summary>
        [DataMember]
        public double? Critical { get; set; }

        /// <summary>
        /// Gets/Sets formula used for warning threshold computation.
        /// </summary>
        [DataMember]
        public string WarningFormula { get; set; }

        /// <summary>
        /// Gets/Sets formula used for critical threshold computation.
        /// </summary>
        [DataMember]
        public string CriticalFormula { get; set; }

        /// <summary>
        /// Gets/Sets timestamp for baseline threshold computation. This value
        /// is used as minimum timestamp for baseline data.
        /// </summary>
        [DataMember]
        public DateTime? BaselineFrom { get; set; }

        /// <summary>
        /// Gets/Sets timestamp for baseline threshold computation. This value
        /// is used as maximum timestamp for baseline data.
        /// </summary>
        [DataMember]
        public DateTime? BaselineTo { get; set; }

        /// <summary>
        /// Gets/Sets timestamp of last apply to sql server for this baseline threshold computation.
        /// </summary>
        [DataMember]
        public DateTime? BaselineApplied { get; set; }

        /// <summary>
        /// Gets/Sets error message of last baseline threshold computation applied to sql.
        /// </summary>
        [DataMember]
        public string BaselineApplyError { get; set; }

        /// <summary>
        /// Gets/Sets warning polls count.
        /// </summary>
        [DataMember]
        public int? WarningPolls { get; set; }

        /// <summary>
        /// Gets/Sets warning polls interval.
        /// </summary>
        [DataMember]
        public int? WarningPollsInterval { get; set; }

        /// <summary>
        /// Gets/Sets critical polls count.
        /// </summary>
        [DataMember]
        public int? CriticalPolls { get; set; }

        /// <summary>
        /// Gets/Sets critical polls interval.
        /// </summary>
        [DataMember]
        public int? CriticalPollsInterval { get; set; }

        /// <summary>
        /// Gest/Sets value indicating if threshold warning check is performed.
        /// </summary>
        [DataMember]
        public bool WarningEnabled { get; set; }

        /// <summary>
        /// Gest/Sets value indicating if theshold critical check is performed.
        /// </summary>
        [DataMember]
        public bool CriticalEnabled { get; set; }

        /// <summary>
        /// Log output lists only Id, InstanceId, ThresholdName and the two formulas. The computed
        /// Warning and Critical values, the operator, the baseline window, the poll counts and the
        /// enabled flags are not printed, so two thresholds that differ only in those print the
        /// same line. A null formula prints as empty text, for example "Id: 5, InstanceId: 12,
        /// ThresholdName: x, WarningFormula: , CriticalFormula: ".
        /// </summary>
        public override string ToString()
        {
            return
                string.Format(
                    "Id: {0}, InstanceId: {1}, ThresholdName: {2}, WarningFormula: {3}, CriticalFormula: {4}", Id,
                    InstanceId, ThresholdName, WarningFormula, CriticalFormula);
        }
    }
}
