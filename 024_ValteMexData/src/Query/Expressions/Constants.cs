/*
 * Holds a separator string that expression code shares through a public static field.
 */
namespace ValteMex.Data.Query.Expressions
{
    class Constants
    {
        public static string SplitStringToArrayFunctionSeparator = "|§|§|";
    }
}
