namespace ValteMex.Netflow.FastBit.Client.Querying
{
    /// <summary>
    /// Defines Outer Aggregation.
    /// </summary>
    public enum OuterAggregation
    {
        /// <summary>
        /// Defines Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Defines None.
        /// </summary>
        None,

        /// <summary>
        /// Defines Sum.
        /// </summary>
        Sum
    }
}
