namespace ValteMex.Netflow.FastBit.Client.Querying
{
    /// <summary>
    /// Defines a flag operators for flag fields.
    /// </summary>
    public enum FlagOperator
    {
        /// <summary>
        /// Defines And operator.
        /// </summary>
        And = 0,

        /// <summary>
        /// Defines Or operator.
        /// </summary>
        Or
    }
}
