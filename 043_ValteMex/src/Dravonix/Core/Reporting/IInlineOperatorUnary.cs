namespace ValteMex.Dravonix.Core.Reporting
{
    public interface IInlineOperatorUnary
    {
        /// <summary>
        /// Receives a single operand.
        /// </summary>
        object Evaluate(object value);
    }
}
