/*
 * Marks a class as a diagnostic suite and carries its display name, version bounds and execution
 * options. The public constructor reads a named static resource property under the current culture
 * for DisplayName. It then sets both thread cultures to en-US and reads the property again for
 * DisplayNameInDefaultLocale, restoring the cultures in a finally block. Version bounds are parsed
 * from their strings on every read.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DiagnosticSuiteAttribute : Attribute
    {
        private string displayNameInDefaultLocale;

        public string DisplayName { get; set; }

        public string DisplayNameInDefaultLocale
        {
            // Returns DisplayName when no default-locale text was read, as when the key is not
            // found or the internal constructor was used.
            get => displayNameInDefaultLocale ?? DisplayName;
            private set => displayNameInDefaultLocale = value;
        }

        internal DiagnosticSuiteAttribute() : base() { }

        public DiagnosticSuiteAttribute(Type displayNameResourceType, string displayNameResourceKey) : this()
        {
            PropertyInfo propertyObject = displayNameResourceType.GetProperty(displayNameResourceKey, 
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            if (propertyObject != null)
            {
                DisplayName = Convert.ToString(propertyObject.GetValue(null, null));
            }
            
            // Saved before the switch so the caller's cultures come back even if the property
            // getter throws.
            CultureInfo backupCultureInfoUi = Thread.CurrentThread.CurrentUICulture;
            CultureInfo backupCultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                CultureInfo defaultCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = defaultCulture;
                Thread.CurrentThread.CurrentCulture = defaultCulture;
                if (propertyObject != null)
                {
                    DisplayNameInDefaultLocale = Convert.ToString(propertyObject.GetValue(null, null));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = backupCultureInfoUi;
                Thread.CurrentThread.CurrentCulture = backupCultureInfo;
            }
        }

        public string MinVersionString { get; set; }

        public Version MinVersion => string.IsNullOrEmpty(MinVersionString) ? new Version(0, 0, 0, 0) : new Version(MinVersionString);

        public string MaxVersionString { get; set; }

        /// <summary>
        /// When unset, every component is int.MaxValue, which no real version exceeds.
        /// </summary>
        public Version MaxVersion => string.IsNullOrEmpty(MaxVersionString) ? new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue) : new Version(MaxVersionString);

        public SuiteExecutionScenarioOptions ExecutionOptions { get; set; } = SuiteExecutionScenarioOptions.None;

        public SuiteExecutionEngineOptions EngineOptions { get; set; }

        public SuiteExecutionDatabaseOptions DatabaseOptions { get; set; }

        public bool IsEocModeApplicable { get; set; } = true;
    }
}
