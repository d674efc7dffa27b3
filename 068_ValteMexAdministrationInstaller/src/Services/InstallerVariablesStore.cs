/*
 * Holds installer variables as a case-insensitive name-to-value map and expands $(name) tokens in
 * templates from it. Every member goes through the Variables property, which asks the recovery
 * provider on each access. It then picks either the normal dictionary, seeded with two defaults,
 * or a lazily built copy of the provider's variables. Values written in one mode are therefore not
 * seen in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface;

namespace ValteMex.Administration.Installer.Services
{
    public class InstallerVariablesStore : IInstallerVariablesStore
    {
        /// <summary>
        /// Matches $(name) where name is letters, digits, underscores or dots; group 1 holds the
        /// bare name, so "$(Install.Dir)" yields "Install.Dir".
        /// </summary>
        private static readonly Regex scriptTagsReplacementRegex = new Regex(@"\$\(([a-z0-9_.]+)\)",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        private readonly IEnvironment environment;
        private readonly ILogger logger;
        private readonly IRecoveryDataProvider recoveryDataProvider;
        private readonly Lazy<Dictionary<string, string>> recoveryVariables;
        
        /// <summary>
        /// Evaluated on every access, so if ShouldPerformRecovery changes between calls, later
        /// calls read and write the other dictionary.
        /// </summary>
        private Dictionary<string, string> Variables =>
            recoveryDataProvider.ShouldPerformRecovery() ? recoveryVariables.Value : variables;

        public InstallerVariablesStore(
            IRecoveryDataProvider recoveryDataProvider,
            IEnvironment environment,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(environment, nameof(environment));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.recoveryDataProvider = recoveryDataProvider;
            this.environment = environment;
            logger = loggerFactory(GetType());

            //set default values
            variables.Add(InstallationContextVariables.VolumeInstallPathVariableName, string.Empty);
            variables.Add(InstallationContextVariables.DismTool, GetDismToolPath());

            // Built once, on first use in recovery mode, from GetInstallerVariables with a
            // case-insensitive comparer; the two defaults above are not added to it.
            recoveryVariables = new Lazy<Dictionary<string, string>>(() =>
                new Dictionary<string, string>(recoveryDataProvider.GetInstallerVariables(),
                    StringComparer.InvariantCultureIgnoreCase));
        }

        public void SetVariable(string name, string value)
        {
            // The variable named by SqlSaPasswordVariableName is logged as a fixed placeholder;
            // every other value is logged as given.
            var logValue = string.Equals(name, InstallationContextVariables.SqlSaPasswordVariableName,
                StringComparison.InvariantCultureIgnoreCase)
                ? "Value is sensitive to logging"
                : value;

            logger.Debug($"Setting Installer Variable {name} = {logValue}");
            Variables[name] = value;
        }

        public string GetVariable(string name)
        {
            // The Dictionary indexer throws KeyNotFoundException for an unknown name;
            // GetVariableOrNull returns null instead.
            return Variables[name];
        }

        public string GetVariableOrNull(string name)
        {
            return Variables.TryGetValue(name, out var value) ? value : null;
        }

        public bool Contains(string key)
        {
            return Variables.TryGetValue(key, out _);
        }

        public IReadOnlyDictionary<string, string> GetAllVariables()
        {
            // Returns the active dictionary itself rather than a snapshot, so later SetVariable
            // calls show through to holders of the result.
            return Variables;
        }

        public string ReplaceVariables(string template)
        {
            // A null or blank template is returned unchanged, and so is any template when the
            // active dictionary is empty.
            if (string.IsNullOrWhiteSpace(template) || Variables.Count < 1)
            {
                logger.Warn($"Template '{template}' not replaced. " +
                            "Either template is empty or there are no variables available for replacement");
                return template;
            }

            var tokenNames = scriptTagsReplacementRegex.Matches(template)
                .OfType<Match>()
                .Select(m => m.Groups[1].Value);

            // Unknown tokens stay in the text and are logged. Example: "$(Dir)\bin" with Dir =
            // "C:\App" becomes "C:\App\bin". Lookup ignores case, but Replace uses the token
            // exactly as written in the template.
            foreach (var token in tokenNames)
            {
                if (Variables.TryGetValue(token, out var value))
                {
                    template = template.Replace($"$({token})", value);
                    continue;
                }

                logger.Warn(CreateWarningMessage(token));
            }

            return template;
        }

        /// <summary>
        /// Dumps every variable in the active dictionary, masking the password variable the same
        /// way SetVariable does.
        /// </summary>
        private string CreateWarningMessage(string token)
        {
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine($"Token '{token}' not found in variables store. Available variables:");
            foreach (var variable in Variables)
            {
                var logValue = string.Equals(variable.Key, InstallationContextVariables.SqlSaPasswordVariableName,
                    StringComparison.InvariantCultureIgnoreCase)
                    ? "Value is sensitive to logging"
                    : variable.Value;
                messageBuilder.AppendLine($"'{variable.Key}' = '{logValue}'");
            }

            return messageBuilder.ToString();
        }

        private string GetDismToolPath()
        {
            var windowsDir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            var system32Dir = System.IO.Path.Combine(windowsDir, "System32");
            // A 32-bit process on 64-bit Windows has System32 redirected to SysWOW64, and
            // SysNative is the alias that reaches the real System32 holding the 64-bit dism.exe.
            if (environment.Is64BitOperatingSystem && !environment.Is64BitProcess)
            {
                system32Dir = System.IO.Path.Combine(windowsDir, "SysNative");
            }

            return System.IO.Path.Combine(system32Dir, "dism.exe");
        }
    }
}
