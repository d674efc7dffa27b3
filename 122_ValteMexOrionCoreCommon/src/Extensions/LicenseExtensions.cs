/*
 * Gives license types a check that is true only for LicenseType.Commercial and false for every
 * other value.
 */
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;

using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common.Extensions
{
    internal static class LicenseExtensions
    {
        internal static bool IsCommercial(this LicenseType licensedType)
        {
            return (licensedType == LicenseType.Commercial);
        }
    }
}
