/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace ValteMex.Licensing.Gen4.Utils
{
    internal class NamespaceDoc
    {
    }
}
