/*
 * Loads evaluation license files from a licensing folder and hands their text to the offline
 * license management service. Each public Start method maps to one fixed file name and funnels
 * into StartEvaluationWithResult. That method resolves the file under BasePath, reads it whole,
 * loads it through IOfflineManagement and reports success when any load result succeeded. Some
 * Start methods pass the load results back through an out parameter, while the others discard them
 * via StartEvaluation. BasePath is the only mutable state, and it must name the folder holding the
 * files before any Start call.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Licensing.Initialization
{
    public class EvalInitialization
    {
        private static readonly Log Log = new Log();

        // Scalability On Demand License
        private const string ScalabilityLicenseFileName = "Orion.Scalability.Eval.lic.ondemand";

        // Observability bundle licenses
        public const string ObservabilityEssentialsLicenseName = "Observability-Essentials-Edition-Evaluation";
        public const string ObservabilityAdvancedLicenseName = "Observability-Advanced-Edition-Evaluation";
        public const string ObservabilityEssentialsScalabilityLicenseName = "Observability-Essentials-Enterprise-Scale-Edition-Evaluation";
        public const string ObservabilityAdvancedScalabilityLicenseName = "Observability-Advanced-Enterprise-Scale-Edition-Evaluation";

        /// <summary>
        /// These file names do not follow the license-name-plus-".lic" pattern used for the other
        /// edition files; they are opened exactly as given, relative to BasePath.
        /// </summary>
        public const string ObservabilityEssentialsWithHigherFamilyIdLicenseFileName = "HCO-E-F1.lic";
        public const string ObservabilityAdvancedWithHigherFamilyIdLicenseFileName = "HCO-A-F1.lic";
        public const string ObservabilityEssentialsScalabilityWithHigherFamilyIdLicenseFileName = "HCO-EE-F1.lic";
        public const string ObservabilityAdvancedScalabilityWithHigherFamilyIdLicenseFileName = "HCO-AE-F1.lic";

        /// <summary>
        /// Derived file names append ".lic" to the license name, so
        /// ObservabilityEssentialsLicenseFileName becomes
        /// "Observability-Essentials-Edition-Evaluation.lic"; being static readonly rather than
        /// const, they are built once when the class is initialized.
        /// </summary>
        private static readonly string ObservabilityEssentialsLicenseFileName = ObservabilityEssentialsLicenseName + ".lic";
        private static readonly string ObservabilityAdvancedLicenseFileName = ObservabilityAdvancedLicenseName + ".lic";
        private static readonly string ObservabilityEssentialsScalabilityLicenseFileName = ObservabilityEssentialsScalabilityLicenseName + ".lic";
        public static readonly string ObservabilityAdvancedScalabilityLicenseFileName = ObservabilityAdvancedScalabilityLicenseName + ".lic";

        // Single Platform License
        private const string ACMLicenseFileName = "ACM-1-Evaluation.lic";
        private const string NCMLicenseFileName = "NCM-7-Evaluation.lic";
        private const string IPAMLicenseFileName = "IPAM-3-Evaluation.lic";
        private const string LMLicenseFileName = "LM-1-Evaluation.lic";
        private const string NAMLicenseFileName = "NAM-1-Evaluation.lic";
        private const string NPMLicenseFileName = "NPM-1" + "0-Evaluation.lic";
        private const string NOMLicenseFileName = "NOM-1-Evaluation.lic";
        private const string OrionNetflowTrafficLicenseFileName = "Orion NetFlow Traffic Analyzer-3" + "-Evaluation.lic";
        private const string SAMLicenseFileName = "SAM-5-Evaluation.lic";
        private const string STMLicenseFileName = "STM-7-Evaluation.lic";
        private const string SCMLicenseFileName = "SCM-1-Evaluation.lic";
        private const string UDTLicenseFileName = "UDT-3-Evaluation.lic";
        private const string VMLicenseFileName = "VM-6-Evaluation.lic";
        private const string VNQMLicenseFileName = "VNQM-4-Evaluation.lic";
        private const string WPMLicenseFileName = "WPM-2-Evaluation.lic";
        public const string ObservabilityNetworkCollectorLicenseName = "Observability-Network-Collector-Evaluation";

        public static readonly string ObservabilityNetworkCollectorFileName =
            ObservabilityNetworkCollectorLicenseName + ".lic";

        private readonly ILicenseServices _services;

        public static readonly int HCOBaseFamilyId = 1;

        /// <summary>
        /// Defaults to a "Licensing" folder under the configured install path; the internal setter
        /// and internal constructor let code in the same assembly point lookups at another folder.
        /// </summary>
        public string BasePath { get; internal set; } = Path.Combine(OrionConfiguration.InstallPath, "Licensing");

        /// <summary>
        /// Keys compare ignoring case under the invariant culture, so "OOA" and "ooa" both map to
        /// "Observability-Advanced-Edition-Evaluation"; the read-only wrapper makes add and remove
        /// calls fail for outside callers.
        /// </summary>
        public static readonly IDictionary<string, string> ShortcutToLicenseNameMap =
            new ReadOnlyDictionary<string, string>(
            new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"ooae", "Observability-Advanced-Enterprise-Scale-Edition-Evaluation"},
                {"ooee", "Observability-Essentials-Enterprise-Scale-Edition-Evaluation"},
                {"ooa", "Observability-Advanced-Edition-Evaluation"},
                {"ooe", "Observability-Essentials-Edition-Evaluation"},
            });

        /// <summary>
        /// Chains to the public constructor first, so the null check on services runs before
        /// BasePath is replaced with the given folder.
        /// </summary>
        internal EvalInitialization(ILicenseServices services, string basePath)
            : this(services)
        {
            BasePath = basePath;
        }

        /// <summary>
        /// A null services container is rejected up front because every Start call resolves
        /// IOfflineManagement from it.
        /// </summary>
        public EvalInitialization(ILicenseServices services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));
            _services = services;
        }

        /// <summary>
        /// Start methods without an out parameter discard the load results and return only whether
        /// at least one license loaded successfully.
        /// </summary>
        public bool StartScalabilityEvaluation()
            => StartEvaluation(ScalabilityLicenseFileName);

        /// <summary>
        /// Methods with an out parameter return the same flag and also expose the load results,
        /// which stay empty when the file is missing or reading fails before loading.
        /// </summary>
        public bool StartACMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(ACMLicenseFileName, out licenseResults);

        public bool StartNCMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(NCMLicenseFileName, out licenseResults);

        public bool StartLMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(LMLicenseFileName, out licenseResults);

        public bool StartIPAMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(IPAMLicenseFileName, out licenseResults);

        public bool StartNAMEvaluation()
            => StartEvaluation(NAMLicenseFileName);

        public bool StartNPMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(NPMLicenseFileName, out licenseResults);

        public bool StartNOMEvaluation()
            => StartEvaluation(NOMLicenseFileName);

        public bool StartOrionNetflowTrafficEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(OrionNetflowTrafficLicenseFileName, out licenseResults);

        public bool StartSAMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(SAMLicenseFileName, out licenseResults);

        public bool STMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(STMLicenseFileName, out licenseResults);

        public bool StartSCMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(SCMLicenseFileName, out licenseResults);

        public bool StartUDTEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(UDTLicenseFileName, out licenseResults);

        public bool StartVMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(VMLicenseFileName, out licenseResults);

        public bool StartVNQMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(VNQMLicenseFileName, out licenseResults);

        public bool StartWPMEvaluation(out IEnumerable<LoadLicenseResult> licenseResults)
            => StartEvaluationWithResult(WPMLicenseFileName, out licenseResults);

        public bool StartObservabilityNetworkCollectorEvaluation()
            => StartEvaluation(ObservabilityNetworkCollectorFileName);

        public bool StartObservabilityEssentialsEvaluation()
            => StartEvaluation(ObservabilityEssentialsLicenseFileName);

        public bool StartObservabilityAdvancedEvaluation()
            => StartEvaluation(ObservabilityAdvancedLicenseFileName);

        public bool StartObservabilityEssentialsScalabilityEvaluation()
            => StartEvaluation(ObservabilityEssentialsScalabilityLicenseFileName);

        public bool StartObservabilityAdvancedScalabilityEvaluation()
            => StartEvaluation(ObservabilityAdvancedScalabilityLicenseFileName);

        public bool StartObservabilityEssentialsWithHigherFamilyIdEvaluation()
            => StartEvaluation(ObservabilityEssentialsWithHigherFamilyIdLicenseFileName);

        public bool StartObservabilityAdvancedWithHigherFamilyIdEvaluation()
            => StartEvaluation(ObservabilityAdvancedWithHigherFamilyIdLicenseFileName);

        public bool StartObservabilityEssentialsScalabilityWithHigherFamilyIdEvaluation()
            => StartEvaluation(ObservabilityEssentialsScalabilityWithHigherFamilyIdLicenseFileName);

        public bool StartObservabilityAdvancedScalabilityWithHigherFamilyIdEvaluation()
            => StartEvaluation(ObservabilityAdvancedScalabilityWithHigherFamilyIdLicenseFileName);

        /// <summary>
        /// Internal entry point for callers that need only the success flag; the discard drops the
        /// results.
        /// </summary>
        internal bool StartEvaluation(string licenseFileName)
        {
            return StartEvaluationWithResult(licenseFileName, out _);
        }

        private bool StartEvaluationWithResult(string licenseFileName, out IEnumerable<LoadLicenseResult> licenseResults)
        {
            // Assigned first so the out parameter holds an empty sequence on the missing-file path
            // and on exceptions thrown before LoadContent returns.
            licenseResults = Array.Empty<LoadLicenseResult>();
            try
            {
                // Path.Combine joins BasePath and the file name; a rooted file name would replace
                // BasePath entirely.
                var file = Path.Combine(BasePath, licenseFileName);
                // A missing file is logged as an error and reported as failure without throwing.
                if (!File.Exists(file))
                {
                    Log.ErrorFormat("Unable to find required evaluation license '{0}'", file);
                    return false;
                }

                using (var reader = File.OpenText(file))
                {
                    var content = reader.ReadToEnd();

                    // The service is looked up on every call rather than cached, and the whole
                    // file text is passed in one LoadContent call.
                    licenseResults = _services.GetService<IOfflineManagement>().LoadContent(content);

                    // One Success result is enough: results [Success, Failed] give true, while an
                    // empty sequence gives false.
                    return licenseResults.Any(x => x.Status == LoadLicenseResult.State.Success);
                }
            }
            catch (Exception ex)
            {
                // Any I/O or load error is logged with the file name and falls through to return
                // false; licenseResults keeps what it held at the throw, which is empty if
                // LoadContent never returned.
                Log.Error("Unexpected error reading evaluation license '" + licenseFileName + "'.", ex);
            }

            return false;
        }
    }
}
