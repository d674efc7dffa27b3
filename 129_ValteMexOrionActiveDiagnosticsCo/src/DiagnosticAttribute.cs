/*
 * Marks a method as a diagnostic and carries its metadata: a display name read from a resource
 * property, version bounds, duration, priority and timeout numbers, execution options and help
 * references. The public constructor reads the named static property twice, first under the
 * thread's current culture for DisplayName, then with the thread switched to en-US for
 * DisplayNameInDefaultLocale. Both thread culture settings are restored afterward. Version bounds
 * are stored as strings and parsed into Version objects each time they are read.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DiagnosticAttribute : Attribute
    {
        private string displayNameInDefaultLocale;

        internal DiagnosticAttribute() : base() { }

        public DiagnosticAttribute(Type displayNameResourceType, string displayNameResourceKey) : this()
        {
            // Public and non-public static properties are both searched, so internal resource
            // members work; an unknown key leaves both names null.
            PropertyInfo propertyObject = displayNameResourceType.GetProperty(displayNameResourceKey, 
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            if (propertyObject != null)
            {
                DisplayName = Convert.ToString(propertyObject.GetValue(null, null));
            }
            
            CultureInfo backupCultureInfoUi = Thread.CurrentThread.CurrentUICulture;
            CultureInfo backupCultureInfo = Thread.CurrentThread.CurrentCulture;
            // The finally block restores the caller's cultures even if the property getter throws,
            // so the thread is never left in en-US.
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

        public string DisplayName { get; set; }
        public string DependsOn { get; set; }

        public string DisplayNameInDefaultLocale
        {
            // Falls back to DisplayName when no default-locale read happened, as after the
            // internal constructor.
            get => displayNameInDefaultLocale ?? DisplayName;
            private set => displayNameInDefaultLocale = value;
        }
        public bool EnabledByDefault { get; set; } = true;
        public string MinVersionString { get; set; }
        /// <summary>
        /// Null or empty means no lower bound; otherwise the text is parsed on every read, so a
        /// malformed value such as "2020.x" throws here and not when the attribute is applied.
        /// </summary>
        public Version MinVersion => string.IsNullOrEmpty(MinVersionString) ? new Version(0, 0, 0, 0) : new Version(MinVersionString);
        public string MaxVersionString { get; set; }
        /// <summary>
        /// With no upper bound set, every component is int.MaxValue, so no real version compares as
        /// greater.
        /// </summary>
        public Version MaxVersion => string.IsNullOrEmpty(MaxVersionString) ? new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue) : new Version(MaxVersionString);
        public int EstimatedDuration { get; set; } = 0;
        public int Priority { get; set; } = 0;
        public int Timeout { get; set; } = 0;
        public SuiteExecutionScenarioOptions ExecutionOptions { get; set; } = SuiteExecutionScenarioOptions.None;
        public SuiteExecutionEngineOptions EngineOptions { get; set; }
        public SuiteExecutionDatabaseOptions DatabaseOptions { get; set; }
        public PreflightSuiteRole PreflightRole { get; set; }
        public string KnowledgeBaseId { get; set; }
        public string HelpLoaderTopic { get; set; }
        public string HelpLoaderModule { get; set; }
        public bool IsEocModeApplicable { get; set; } = true;
    }
}
