/*
 * Holds installer settings in a case-insensitive key/value store and exposes them as typed
 * properties, each tagged with an OptionProperty attribute that names a resolver type, usually a
 * key, and often a validation rule type. The constructor creates an OptionsSet bound to this
 * instance and an ObjectActivator, then calls SetOptions on it once while Values is still empty.
 * AddOptionsOverride merges another provider's entries into Values, with incoming entries
 * replacing existing ones, and then calls SetOptions again. ValidationResult is read from that
 * same options set. A few properties compute their own values: IsEval and IsSoc each combine two
 * flags, and ServicePort and SwaAutoUpdateTimeoutMinutes fall back to fixed numbers.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Options.ValueResolvers;
using ValteMex.Administration.Common.Options.Validation;
using ValteMex.Administration.Contract.Host;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using DevFlags = ValteMex.Administration.Contract.ObjectModel.DevFlags;
using IOptionsProvider = ValteMex.Administration.Common.Options.IOptionsProvider;
using ValidationResult = ValteMex.Administration.Contract.Host.Options.ValidationResult;

namespace ValteMex.Administration.Common.Options
{
    /// <summary>
    ///     Options. This class is really intended to just consolidate
    ///     options in one place and validate the options given to us.
    /// </summary>
    public class Options : IOptions, IOptionsProvider
    {
        /// <summary>
        /// Built once in the constructor and given this instance, so every later rebuild works
        /// against the same object and the same Values dictionary.
        /// </summary>
        private readonly IOptionsSet optionsSet;
        /// <summary>
        /// Cache behind ServicePort, where null means no port has been worked out or assigned yet.
        /// </summary>
        private int? servicePort;
        /// <summary>
        /// Keys are compared with InvariantCultureIgnoreCase, so "NoTests" and "notests" are one
        /// entry, and an override under either spelling replaces the other. Because Options is also
        /// an IOptionsProvider, this dictionary is what another instance reads when this one is
        /// passed to its AddOptionsOverride.
        /// </summary>
        public IDictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        public Options()
        {

            // The options set must be assigned before Rebuild runs, because Rebuild dereferences
            // it.
            optionsSet = new OptionsSet(this, new ObjectActivator());
            // Runs while Values is still empty. A caller only gets a rebuild with real entries by
            // calling AddOptionsOverride afterwards.
            Rebuild();
        }
        /// <summary>
        /// Override option settings
        /// </summary>
        public void AddOptionsOverride(IOptionsProvider optionsProvider)
        {
            // A null provider and a provider whose Values is null both end up here as null.
            var values = optionsProvider?.Values;

            // Null or empty input returns early without calling Rebuild, so the current property
            // values and ValidationResult stay as they are.
            if (values == null || values.Count == 0)
                return;

            // Incoming entries overwrite existing ones by key. If two providers are applied in
            // turn and both set "CatalogStage", the value from the second call remains.
            foreach (var keyValuePair in values)
                Values[keyValuePair.Key] = keyValuePair.Value;

            // Each non-empty override triggers one full SetOptions pass over the merged
            // dictionary, not just over the changed keys.
            Rebuild();
        }
        /// <summary>
        /// The only place SetOptions is called. Both the constructor and AddOptionsOverride go
        /// through it.
        /// </summary>
        private void Rebuild()
        {
            optionsSet.SetOptions();
        }

        /// <summary>
        /// The attribute arguments are, in order, a resolver type, a key, a validation rule type
        /// and a trailing string. The trailing string is empty on most properties and holds a short
        /// value such as "nt", "cs", "p", "c" or "ps" on a few.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "OipEmail", typeof(Validation.ValueRequiredValidationRule), "")]
        public string OipEmail { get; private set; }
        /// <summary>
        /// The key "NoTests" differs from the property name, so a search for
        /// IsPreFlightCheckDisabled will not find the option key.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "NoTests", typeof(Validation.SimpleSwitchValidationRule), "nt")]
        public bool IsPreFlightCheckDisabled { get; set; }
        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "ForceRecovery", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool ForceRecovery { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "EnvironmentDump", typeof(Validation.ValueRequiredValidationRule), "")]
        public string EnvironmentDumpPath { get; set; }
        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "IgnoreCache", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool ForceDownloadInstallers { get; set; }
        [OptionProperty(typeof(ValueResolvers.ProductLicensesToImportValueResolver), "")]
        public string LicensedProductsFromFileName { get; set; }
        [OptionProperty(typeof(ValueResolvers.BrandingVersionValueResolver), "")]
        public string BrandingVersion { get; set; }
        [OptionProperty(typeof(ValueResolvers.FileShouldEocBeInstalledResolver), "")]
        public bool IsEoc { get; set; }
        /// <summary>
        /// The key is written "oipNumber" in lower camel case. Lookups in Values ignore case, so
        /// this spelling matches "OipNumber" there.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "oipNumber", typeof(Validation.ValueRequiredValidationRule), "")]
        public string OipNumber { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "OipEndpointBaseUrl", typeof(Validation.ValueRequiredValidationRule), "")]
        public string OipEndpointBaseUrl { get; set; }
        /// <summary>
        /// Nullable bool, so an absent setting can stay distinct from an explicit false.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.NullableBooleanValueResolver), "OipOptIn", typeof(BooleanValidationRule), "")]
        public bool? OipOptIn { get; set; }
        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "ForceCancellationSurvey", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool ForceCancellationSurvey { get; set; }
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "asService", typeof(Validation.ValueRequiredValidationRule), "")]
        public string RunAsService { get; set; }
        /// <summary>
        /// The attribute passes null for the validation rule type, so no rule type is named for
        /// this option.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.IntegerValueResolver), "servicePort", null, "")]
        public int? ServicePort
        {
            get
            {
                // Once a port has been cached or assigned, it is returned as is, even if
                // RunAsService changes later.
                if (servicePort != null)
                    return servicePort;

                // Falls back to the RunAsService text. For example, "8080" gives 8080, while null,
                // "" or "yes" fail to parse and give 80.
                if (int.TryParse(RunAsService, out var value))
                    servicePort = value;
                else
                    servicePort = 80;

                // At this point servicePort is never null, so this getter never returns null. It
                // only caches a value on the first read after construction or after the setter
                // clears it.
                return servicePort.Value;
            }
            // Assigning null clears the cache, so the next read recomputes the port from
            // RunAsService.
            set => servicePort = value;
        }
        /// <summary>
        /// The attribute has only a resolver type and a key, with no validation rule.
        /// </summary>
        [OptionProperty(typeof(KeyExistValueResolver), "noService")]
        public bool NoService { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "CatalogStage", typeof(Validation.ValueRequiredValidationRule), "cs")]
        public string CatalogStage { get; set; }
        [OptionProperty(typeof(KeyExistValueResolver), "LogBaselineTime", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool LogBaselineTime { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "Products", typeof(Validation.ProductsNameVersionValidationRule), "p")]
        public string Products { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "Components", typeof(Validation.ProductsNameVersionValidationRule), "c")]
        public string Components { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "DownloadCatalogType", typeof(Validation.ValueRequiredValidationRule), "")]
        public string DownloadCatalogType { get; set; }
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "OfflineBundleUrl")]
        public string OfflineBundleUrl { get; set; }
        [OptionProperty(typeof(KeyExistValueResolver), "PSEUDOLOCALES", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool Pseudolocales { get; set; }

        /// <summary>
        /// Release stage of the product that we are installing
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.ProductStageValueResolver), "ProductStage", typeof(Validation.ValueRequiredValidationRule), "ps")]
        public ProductStage? ProductStage { get; set; }

        /// <summary>
        /// Uses KeyExistsBooleanValueResolver, a resolver type separate from the
        /// KeyExistValueResolver used by the other switches in this class.
        /// </summary>
        [OptionProperty(typeof(KeyExistsBooleanValueResolver), "SelectProductsByDefault")]
        public bool SelectProductsByDefault { get; private set; }

        /// <summary>
        /// The key is the single letter "s". Because Values ignores case, "S" matches it as well.
        /// </summary>
        [OptionProperty(typeof(KeyExistValueResolver), "s", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool IsSilentMode { get; private set; }

        [OptionProperty(typeof(KeyExistValueResolver), "SilentCentralizedUpgrade", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool IsSilentCentralizedUpgradeMode { get; private set; } 

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "ConfigFile", typeof(Validation.ValueRequiredValidationRule), "")]
        public string ConfigFile { get; private set; }

        [OptionProperty(typeof(ValueResolvers.InstallPathValueResolver), "InstallPath", typeof(Validation.ValueRequiredValidationRule), "")]
        public string InstallPath { get; private set; }

        [OptionProperty(typeof(KeyExistsBooleanValueResolver), "AdvancedInstallMode")]
        public bool IsAdvancedInstallMode { get; private set; }

        [OptionProperty(typeof(KeyExistsBooleanValueResolver), "SkipConfigurationWizardRun", typeof(KeyExistsBooleanValidationRule), "")]
        public bool SkipConfigurationWizardRun { get; private set; }

        [OptionProperty(typeof(KeyExistsBooleanValueResolver), "SkipUpdateToMaintenance")]
        public bool SkipUpdateToMaintenance { get; private set; }

        [OptionProperty(typeof(KeyExistValueResolver), "ShowBuildNumbers", typeof(SimpleSwitchValidationRule))]
        public bool ShowBuildNumbers { get; private set; }

        [OptionProperty(typeof(KeyExistValueResolver), "hotfixOnly", typeof(SimpleSwitchValidationRule))]
        public bool HfMode { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "BitsURI", typeof(Validation.BitsUriValidationRule))]
        public string BitsURI { get; private set; }

        [OptionProperty(typeof(KeyExistValueResolver), "Reboot", typeof(Validation.SimpleSwitchValidationRule))]
        public bool Reboot { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "subInstallersPath")]
        public string SubInstallersPath { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "INSTALLEREXE")]
        public string OnlineExePath { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "OFFLINEEXE")]
        public string OfflineExePath { get; private set; }

        /// <summary>
        /// The attribute names only a resolver type and no key. FileIsSocValueResolver,
        /// FileIsEvalValueResolver and FilePelnovoUrlResolver are attached the same way further
        /// down.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.ProcessExePathValueResolver))]
        public string ProcessExePath { get; private set; }

        [OptionProperty(typeof(ValueResolvers.BooleanValueResolver), "autoUpdate", typeof(Validation.BooleanValidationRule), "")]
        public bool AutoUpdate { get; private set; }

        /// <summary>
        /// The key "_originalArgs_" is underscore-delimited, unlike every other key in this class.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "_originalArgs_")]
        public string OriginalArgs { get; private set; }

        [OptionProperty(typeof(ValueResolvers.FileIsExternalValueResolver), "IsExternal")]
        public bool IsExternal { get; private set; }

        /// <summary>
        /// Computed on each read rather than stored. It is true when either the filename-based flag
        /// or the command-line flag is true, and neither source can switch it back off.
        /// </summary>
        public bool IsEval => IsEvalFromFilename || IsEvalFromCmdLine;

        /// <summary>
        /// One of the two inputs to IsSoc, set from the "IsSoc" key through BooleanValueResolver.
        /// </summary>
        [OptionProperty(typeof(BooleanValueResolver), "IsSoc")]
        public bool IsSocFromOptionsOverride { get; private set; }
        [OptionProperty(typeof(FileIsSocValueResolver))]
        public bool IsSocFromFilename { get; private set; }
        /// <summary>
        /// Computed like IsEval. A true from the filename resolver wins even if the override entry
        /// resolves to false.
        /// </summary>
        public bool IsSoc => IsSocFromFilename || IsSocFromOptionsOverride;

        [OptionProperty(typeof(Common.Options.ValueResolvers.StringValueResolver), "InstallerDBApiUrl", typeof(Validation.ValueRequiredValidationRule), "")]
        public string InstallerDbApiUrl { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "SESSIONID")]
        public string SessionId { get; private set; }

        /// <summary>
        /// Main poller's hostname
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "MainPollerHostname")]
        public string MainPollerHostname { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "SkipRequirements")]
        public string SkipRequirements { get; private set; }

        /// <summary>
        /// Nullable, so an unresolved workflow can stay null instead of taking the enum's default
        /// member.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.WorkflowTypeValueResolver), "WorkflowType", typeof(Validation.WorkflowOptionValidatonRule), "")]
        public InstallationWorkflow? WorkflowType { get; private set; }

        /// <summary>
        /// DevFlags here is the Contract.ObjectModel type, chosen by the using alias at the top of
        /// the file.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.DevFlagsValueResolver), "DevFlags")]
        public DevFlags DevFlags { get; private set; }

        [OptionProperty(typeof(ValueResolvers.ServerTypeValueResolver), "ServerType", typeof(Validation.ValueRequiredValidationRule), "")]
        public OrionServerType? ServerType { get; private set; }

        [OptionProperty(typeof(ValueResolvers.BooleanValueResolver), "IsStandby", typeof(ValueRequiredValidationRule))]
        public bool IsStandby { get; private set; }

        /// <summary>
        /// Not stored here. Each read goes through to the options set, so the result reflects
        /// whatever that set holds after the latest SetOptions call.
        /// </summary>
        public ValidationResult ValidationResult => optionsSet.ValidationResult;

        /// <summary>
        /// Paired with IsEvalFromFilename to form IsEval.
        /// </summary>
        [OptionProperty(typeof(KeyExistValueResolver), "IsEval")]
        public bool IsEvalFromCmdLine { get; private set; }

        [OptionProperty(typeof(FileIsEvalValueResolver))]
        public bool IsEvalFromFilename { get; private set; }

        [OptionProperty(typeof(ValueResolvers.BooleanValueResolver), "DisableSwaAuthentication")]
        public bool DisableSwaAuthentication { get; private set; }

        /// <summary>
        /// Takes its resolver and validation rule from the KeyExistsBoolean pair, like
        /// SkipConfigurationWizardRun and SkipDotNetUpgrade.
        /// </summary>
        [OptionProperty(typeof(KeyExistsBooleanValueResolver), "SkipCentralizedUpgradeBlocker", typeof(KeyExistsBooleanValidationRule))]
        public bool SkipCentralizedUpgradeBlocker { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "PluginsPath")]
        public string PluginsPath { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "WebConsoleUserName")]
        public string WebConsoleUserName { get; private set; }

        [OptionProperty(typeof(ValueResolvers.StringValueResolver), "WebConsolePassword")]
        public string WebConsolePassword { get; private set; }

        /// <summary>
        /// Unlike most switches in this class, it has a public setter and uses BooleanValueResolver
        /// rather than a key-exists resolver.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.BooleanValueResolver), "LogMsiVerbose")]
        public bool LogMsiVerbose { get; set; }

        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "Uninstall", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool Uninstall { get; private set; }

        /// <summary>
        /// The key is the lowercase word "force". It is separate from the "ForceRecovery" key,
        /// because keys match whole names rather than prefixes.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "force", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool ForcedUninstall { get; private set; }

        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "Repair", typeof(Validation.SimpleSwitchValidationRule), "")]
        public bool Repair { get; private set; }

        /// <summary>
        /// Public setter with no validation rule named.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.KeyExistValueResolver), "SkipOs")]
        public bool SkipOs { get; set; }

        /// <summary>
        /// This and the next five password strings all use NullableStringValueResolver rather than
        /// StringValueResolver.
        /// </summary>
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "NetFlowUserPassword")]
        public string NetFlowUserPass { get; set; }
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "NetFlowAccountPassword")]
        public string NetFlowAccountPass { get; set; }
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "DatabaseUserPassword")]
        public string DatabaseUserPass { get; set; }
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "DatabaseAccountPassword")]
        public string DatabaseAccountPass { get; set; }
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "OrionLogUserPassword")]
        public string OrionLogUserPass { get; set; }
        [OptionProperty(typeof(ValueResolvers.NullableStringValueResolver), "OrionLogAccountPassword")]
        public string OrionLogAccountPass { get; set; }

        /// <summary>
        /// Raw backing value as assigned. Values of zero or below are kept here and replaced only
        /// when read.
        /// </summary>
        private int swaAutoUpdateTimeoutMinutes;

        [OptionProperty(typeof(ValueResolvers.IntegerValueResolver), "SwaAutoUpdateTimeoutMinutes")]
        public int SwaAutoUpdateTimeoutMinutes
        {
            // Anything of zero or below reads as 5. For example, -3 or 0 gives 5, and 12 gives 12.
            get => swaAutoUpdateTimeoutMinutes <= 0 ? 5 : swaAutoUpdateTimeoutMinutes;
            set => swaAutoUpdateTimeoutMinutes = value;
        }

        [OptionProperty(typeof(KeyExistValueResolver), "HideAdditionalFeatures", typeof(SimpleSwitchValidationRule))]
        public bool HideAdditionalFeatures { get; private set; }

        [OptionProperty(typeof(KeyExistsBooleanValueResolver), "SkipDotNetUpgrade", typeof(KeyExistsBooleanValidationRule))]
        public bool SkipDotNetUpgrade { get; private set; }
        /// <summary>
        /// Nullable enum from ObjectModel, named with its namespace to avoid clashing with another
        /// ValidationPolicy type.
        /// </summary>
        [OptionProperty(typeof(RemoteCertificateValidationPolicyValueResolver), "RemoteCertificateValidationPolicy", typeof(ValueRequiredValidationRule))]
        public ObjectModel.ValidationPolicy? RemoteCertificateValidationPolicy { get; private set; }
        [OptionProperty(typeof(StringValueResolver), "Locale", typeof(LocaleValidationRule))]
        public string Locale { get; set; }
        [OptionProperty(typeof(NullableStringValueResolver), "DownloadUniqueId")]
        public string DLUID { get; set; }

        [OptionProperty(typeof(StringValueResolver), "LogLevel", typeof(LogLevelValidationRule))]
        public string LogLevel { get; set; }

        [OptionProperty(typeof(StringValueResolver), "AdditionalFeatures", typeof(ValueRequiredValidationRule), "")]
        public string AdditionalFeatures { get; set; }

        /// <summary>
        /// Plain int with no fallback in its getter, unlike SwaAutoUpdateTimeoutMinutes, so a
        /// stored 0 is returned as 0.
        /// </summary>
        [OptionProperty(typeof(IntegerValueResolver), "DownloadProgressReportingFrequencyInMilliseconds")]
        public int DownloadProgressReportingFrequencyInMilliseconds { get; set; }

        [OptionProperty(typeof(StringValueResolver), "RegForm")]
        public string RegForm { get; set; }

        /// <summary>
        /// Same plain int pattern, so a negative stored count is returned unchanged.
        /// </summary>
        [OptionProperty(typeof(IntegerValueResolver), "ResendRegistrationInfoRetriesCount")]
        public int ResendRegistrationInfoRetriesCount { get; set; }

        [OptionProperty(typeof(StringValueResolver), "ResendRegistrationInfoScheduledTime")]
        public string ResendRegistrationInfoScheduledTime { get; set; }

        [OptionProperty(typeof(IntegerValueResolver), "DownloadAutoRetryDelayInSeconds")]
        public int DownloadAutoRetryDelayInSeconds { get; set; }

        [OptionProperty(typeof(KeyExistValueResolver), "PreStageOffline", typeof(SimpleSwitchValidationRule))]
        public bool PreStageOffline { get; private set; }

        /// <summary>
        /// Non-nullable DateTime, so it holds DateTime's default value whenever nothing else is
        /// stored.
        /// </summary>
        [OptionProperty(typeof(DateTimeValueResolver), "TimeMachine")]
        public DateTime TimeMachine { get; private set; }

        [OptionProperty(typeof(KeyExistValueResolver), "OnlineDemoEnabled")]
        public bool OnlineDemoEnabled { get; set; }

        /// <summary>
        /// Plain int with no fallback, so it is 0 unless a value is stored.
        /// </summary>
        [OptionProperty(typeof(IntegerValueResolver), "ProductStageNumberOverride")]
        public int ProductStageNumberOverride { get; private set; }

        [OptionProperty(typeof(KeyExistValueResolver), "AllowUpgradeFromLegacyOrion")]
        public bool AllowUpgradeFromLegacyOrion { get; private set; }

        /// <summary>
        /// The key is "Legacy", not the property name LegacyMode.
        /// </summary>
        [OptionProperty(typeof(KeyExistValueResolver), "Legacy")]
        public bool LegacyMode { get; private set; }

        [OptionProperty(typeof(StringValueResolver), "UamsToken")]
        public string UamsToken { get; private set; }

        /// <summary>
        /// The attribute names only a resolver type and no key, as with ProcessExePath.
        /// </summary>
        [OptionProperty(typeof(FilePelnovoUrlResolver))]
        public string PelnovoUrl { get; private set; }

        /// <summary>
        /// Resolved through its own VirsecFlagValueResolver type rather than one of the shared
        /// boolean resolvers.
        /// </summary>
        [OptionProperty(typeof(VirsecFlagValueResolver), "IsVirsecEnabled")]
        public bool IsVirsecEnabled { get; private set; }
    }
}
