/*
 * Defines a single constant holding an XML namespace URI.
 */
namespace ValteMex.Licensing.Gen4.Utils
{
    internal class Serialization
    {
        public const string Namespace = "http://www.valtemex.example/2016/licensing";
    }
}
