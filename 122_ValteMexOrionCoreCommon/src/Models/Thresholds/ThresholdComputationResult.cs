namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Contains Warning and Critical computed thresholds together with flags indicating if computation succesfully finished and the result is valid.
    /// </summary>
    [DataContract(Name = "ThresholdComputationResult")]
    public class ThresholdComputationResult
    {
        /// <summary>
        /// Gets or sets the computed warning threshold.
        /// </summary>
        /// <value>
        /// The warning.
        /// </value>
        [DataMember]
        public double Warning { get; set; }

        /// <summary>
        /// Gets or sets the computed critical threshold.
        /// </summary>
        /// <value>
        /// The critical.
        /// </value>
        [DataMember]
        public double Critical { get; set; }

        /// <summary>
        /// Gets or sets the message for computation.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether computation was successful.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is success; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool IsValid { get; set; }
    }
}
