namespace ValteMex.Netflow.FastBit.Client.Querying
{
    /// <summary>
    /// Defines Comparison Operators.
    /// </summary>
    public enum ConditionOperator
    {
        /// <summary>
        /// Defines Equal operator.
        /// </summary>
        Equal = 0,

        /// <summary>
        /// Defines NotEqual operator.
        /// </summary>
        NotEqual,

        /// <summary>
        /// Defines Greater operator.
        /// </summary>
        Greater,

        /// <summary>
        /// Defines Less operator.
        /// </summary>
        Less,

        /// <summary>
        /// Defines LessOrEqual operator.
        /// </summary>
        LessOrEqual,

        /// <summary>
        /// Defines GreaterOrEqual operator.
        /// </summary>
        GreaterOrEqual,

        /// <summary>
        /// Defines Like operator.
        /// </summary>
        Like
    }
}
