/*
 * Gathers a snapshot of the machine into one object: OS, CPU, memory, time zone, service-account
 * locales, .NET versions, hotfixes, installed programs and updates. Collect fills most fields
 * through SafeInvoke, which logs the expression being evaluated and turns any exception into a
 * logged warning and a default value, so one failing probe does not stop the others. OSVersion and
 * IsInternal are read directly, without that guard. Array results that come back null are replaced
 * by empty arrays, but InstalledPrograms and InstalledUpdates stay null if their combined probe
 * fails. ToString renders the snapshot for the debug log.
 */
using System;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    public class SystemDescription
    {
        private static readonly Log log = new Log();

        public string OSName { get; set; }
        public string OSVersion { get; set; }
        public string Cpu { get; set; }
        public string PhysicalMemory { get; set; }
        public string TimeZone { get; set; }
        public bool IsInternal { get; set; }
        public UserLocale[] Locales { get; set; }
        public InstalledDotNet[] DotNet { get; set; }
        public InstalledProgram[] InstalledPrograms { get; set; }
        public InstalledUpdate[] InstalledUpdates { get; set; }
        public WindowsHotFix[] WindowsHotFixes { get; set; }

        public static SystemDescription Collect()
        {
            using (log.Block("Collecting System Description"))
            {
                var description = new SystemDescription
                {
                    OSName = SafeInvoke(() => OSVersionHelper.GetOSName()),
                    OSVersion = Environment.OSVersion.VersionString,
                    Cpu = SafeInvoke(() => EnvironmentInfoHelper.GetCPUName()),
                    PhysicalMemory = SafeInvoke(() => EnvironmentInfoHelper.GetPhysicalMemoryInfo()),
                    TimeZone = SafeInvoke(() => EnvironmentInfoHelper.GetCurrentTimeZoneName()),
                    Locales = SafeInvoke(() => UserLocale.GetSystemUserLocales()) ?? new UserLocale[0],
                    DotNet = SafeInvoke(() => InstalledDotNet.GetInstalledVersions()) ?? new InstalledDotNet[0],
                    WindowsHotFixes = SafeInvoke(() => WindowsHotFix.CollectWindowsHotFixes()) ?? new WindowsHotFix[0],
                    IsInternal = OipEnvironment.IsInternal,
                };
                // Programs and updates are collected in one step because the update list is
                // derived from the program list; this uses the Action overload, since the method
                // fills the description in place rather than returning a value.
                SafeInvoke(d => CollectInstalledProgramsAndUpdates(d), description);
                log.DebugFormat("Collected System Description.\r\n{0}", description);
                return description;
            }
        }

        private static void CollectInstalledProgramsAndUpdates(SystemDescription description)
        {
            var programs = InstalledProgram.CollectFromAddRemovePrograms();
            var updates = InstalledProgram.CollectMicrosoftNonMsiUpdates(programs);

            description.InstalledPrograms = programs;
            description.InstalledUpdates = updates;
        }

        /// <summary>
        /// Takes an expression tree rather than a plain delegate so its Body can be logged as
        /// readable text; the tree is compiled on every call. On failure it returns default(T),
        /// which is null for the arrays and strings used here, hence the ?? fallbacks in Collect.
        /// </summary>
        private static T SafeInvoke<T>(System.Linq.Expressions.Expression<Func<T>> action)
        {
            try
            {
                log.DebugFormat("Collecting System Description: {0}", action.Body);
                return action.Compile().Invoke();
            }
            catch (Exception e)
            {
                log.WarnFormat("Error collecting System Description: {0}.\r\n{1}", action.Body, e);
                return default(T);
            }
        }

        /// <summary>
        /// Same guard for an action applied to an existing value; a failure only logs, so any
        /// fields the action had not yet assigned keep their previous values, null in Collect's
        /// case.
        /// </summary>
        private static void SafeInvoke<T>(System.Linq.Expressions.Expression<Action<T>> action, T value)
        {
            try
            {
                log.DebugFormat("Collecting System Description: {0}", action.Body);
                action.Compile().Invoke(value);
            }
            catch (Exception e)
            {
                log.WarnFormat("Error collecting System Description: {0}.\r\n{1}", action.Body, e);
            }
        }

        public override string ToString()
        {
            // Each collection becomes a run of tab-indented entries, each preceded by a line
            // break; a null array prints as nothing after its heading.
            string locales = (Locales ?? new UserLocale[0]).Aggregate("", (text, locale) => $"{text}\r\n\t{locale}");
            string netVersions = (DotNet ?? new InstalledDotNet[0]).Aggregate("", (text, dotNet) => $"{text}\r\n\t{dotNet}");
            string programs = (InstalledPrograms ?? new InstalledProgram[0]).Aggregate("", (text, program) => $"{text}\r\n\t{program}");
            string updates = (InstalledUpdates ?? new InstalledUpdate[0]).Aggregate("", (text, update) => $"{text}\r\n\t{update}");
            return $"OSName: {OSName}, OSVersion: {OSVersion}, Cpu: {Cpu}, PhysicalMemory: {PhysicalMemory}, TimeZone: {TimeZone}, IsInternal: {IsInternal}\r\n" +
                   $"System User Locales: {locales}\r\n" +
                   $"Installed .Net versions: {netVersions}\r\n" +
                   $"Installed Programs: {programs}\r\n" +
                   $"Installed Updates: {updates}";
        }
    }
}
