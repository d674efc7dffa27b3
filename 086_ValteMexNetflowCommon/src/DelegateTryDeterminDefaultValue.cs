/*
 * Try-pattern signature that returns success as a bool and an object through the out parameter.
 */
namespace ValteMex.Netflow.Common
{
    public delegate bool DelegateTryDeterminDefaultValue(string key, out object value);
}
