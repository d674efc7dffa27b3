/*
 * Lists the XML result shapes: raw, auto and strict auto.
 */
namespace ValteMex.Data.IXROTRA.AST
{
    public enum XmlReturnFormat
    {
        Raw,
        Auto,
        AutoStrict
    }
}
