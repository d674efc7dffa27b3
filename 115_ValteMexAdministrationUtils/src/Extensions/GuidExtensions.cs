/*
 * Formats a Guid in its default hyphenated form wrapped in curly braces.
 */
using System;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class GuidExtensions
    {
        public static string FormatGuidForInstalledProductSearch(this Guid guid)
        {
            return $"{{{guid}}}";
        }
    }
}
