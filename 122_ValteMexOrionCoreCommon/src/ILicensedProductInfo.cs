/*
 * Combines product features, limits and licenses with assembly versions and a build time stamp.
 */
using System;

namespace ValteMex.Orion.Core.Common
{
    internal interface ILicensedProductInfo : IProductInfo, ILicensedProduct
    {
        Version AssmFileVersion { get; }
        Version AssemblyVersion { get; }
        DateTime BuildTimeStamp { get; }
    }
}
