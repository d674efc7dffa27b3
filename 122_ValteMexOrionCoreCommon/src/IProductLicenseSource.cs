/*
 * Internal contract enumerating product licenses.
 */
using System.Collections.Generic;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
    internal interface IProductLicenseSource
    {
        IEnumerable<IProductLicense> GetLicenses();
    }
}
