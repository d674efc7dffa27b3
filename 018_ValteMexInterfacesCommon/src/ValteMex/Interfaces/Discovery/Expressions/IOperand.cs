namespace ValteMex.Interfaces.Discovery.Expressions
{
    /// <summary>
    /// A value an operator compares: the interface's property value, or the filter's value converted
    /// by the operator (<see cref="IOperator.ConvertValue"/>).
    /// </summary>
    internal interface IOperand
    {
    }
}
