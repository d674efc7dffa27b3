/*
 * Names the kinds of literal value; each member has an explicit integer value, so declaration
 * order does not set it.
 */
namespace ValteMex.Data.IXROTRA.AST
{
    public enum ValueType
    {
        Boolean     = 0,
        Int         = 84,
        Long        = 81,
        Float       = 80,
        Double      = 79,
        Identifier  = 100,
        String      = 99,
        NULL        = 32
    }
}
