/*
 * Internal contract pairing a module with one primary license and the full set of its licenses.
 */
using System.Collections.Generic;
using ValteMex.Licensing.Framework;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    internal interface ILicensedProduct
    {
        IProductLicense License { get; }

        IEnumerable<IProductLicense> Licenses { get; }

        ModuleInfo Module { get; }
    }
}
