/*
 * Internal contract enumerating the licensed modules as ILicensedProduct items.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    internal interface ILicensedProductSource
    {
        IEnumerable<ILicensedProduct> GetLicensedModules();
    }
}
