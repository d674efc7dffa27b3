using System.Runtime.CompilerServices;
using ValteMex.Licensing.Gen4.Utils;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Empty placeholder type; it holds no members and is never instantiated here.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
