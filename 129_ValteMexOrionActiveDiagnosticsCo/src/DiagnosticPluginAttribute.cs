/*
 * Names the module that an assembly of diagnostics belongs to; the name is required when the
 * attribute is constructed.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class DiagnosticPluginAttribute : Attribute
    {
        public DiagnosticPluginAttribute(string moduleName)
        {
            // Empty names are rejected with the same ArgumentNullException as null ones.
            if (string.IsNullOrEmpty(moduleName))
            {
                throw new ArgumentNullException("moduleName");
            }
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }
}
