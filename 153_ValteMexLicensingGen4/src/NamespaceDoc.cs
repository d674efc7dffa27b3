/*
 * Empty internal class with no members and no behavior.
 */
namespace ValteMex.Licensing.Gen4
{
    class NamespaceDoc
    {
    }
}
