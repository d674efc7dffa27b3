/*
 * Decides whether an assembly belongs to the product, first by the prefix of its full name and
 * then by its company attribute.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Catalogs
{
    internal static class CatalogsHelper
    {
        private const string VALTEMEX_ASSEMBLY_NAME_PREFIX = "ValteMex";
        private const string MS_SYSTEM_ASSEMBLY_NAME_PREFIX = "System";
        private const string MICROSOFT_ASSEMBLY_NAME_PREFIX = "Microsoft";

        /// <summary>
        /// The checks run in order. A name starting with System or Microsoft is rejected, then a
        /// name starting with the product prefix is accepted. Failing both, the non-inherited
        /// AssemblyCompanyAttribute is tested against the same prefix. For example, an assembly
        /// named Foo.Tools whose company value begins with the prefix returns true. All comparisons
        /// are ordinal, so case must match exactly.
        /// </summary>
        internal static bool IsFromValteMex(Assembly assembly)
        {
            if (assembly.FullName.StartsWith(MS_SYSTEM_ASSEMBLY_NAME_PREFIX, StringComparison.Ordinal) ||
                assembly.FullName.StartsWith(MICROSOFT_ASSEMBLY_NAME_PREFIX, StringComparison.Ordinal))
            {
                return false;
            }

            if (assembly.FullName.StartsWith(VALTEMEX_ASSEMBLY_NAME_PREFIX, StringComparison.Ordinal))
            {
                return true;
            }

            var companyAttribute = (AssemblyCompanyAttribute)
                              Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute), false);

            if (companyAttribute != null && companyAttribute.Company != null
                && companyAttribute.Company.StartsWith(VALTEMEX_ASSEMBLY_NAME_PREFIX, StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }
    }
}
