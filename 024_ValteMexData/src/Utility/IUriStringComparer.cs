using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Data.Utility
{
    /// <summary>
    /// Orders and compares URI strings as SWIS URIs rather than as plain text.
    /// </summary>
    internal interface IUriStringComparer : IComparer<string>, IComparer, IEqualityComparer<string>, IEqualityComparer<object>, IEqualityComparer
    {
    }
}
