/*
 * Internal contract exposing the set of known product infos.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    internal interface IProductInfoProvider
    {
        IEnumerable<IProductInfo> Products { get; }
    }
}
