using System;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;
using SystemInterface.Microsoft.Win32;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    /// <summary>
    /// Decides from one HKLM registry value whether an item may install; the value is compared by
    /// equality, by inequality or as a version against a minimum.
    /// </summary>
    public class RegistryCheckInstallCondition : IInstallerCondition
    {
        private readonly IRegistryProvider registryProvider;

        private Version MinimumVersion
        {
            get;
            set;
        }

        private bool InvertLogic
        {
            get;
            set;
        }

        private string EqualsToValue
        {
            get;
            set;
        }

        private string NotEqualsToValue
        {
            get;
            set;
        }

        private RegistryView RegistryView
        {
            get;
            set;
        }

        private string RegistryKeyName
        {
            get;
            set;
        }

        private string RegistryValue
        {
            get;
            set;
        }

        public RegistryCheckInstallCondition(RegistryCondition model, IRegistryProvider registryProvider)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(model, nameof(model));

            RegistryKeyName = model.RegistryKey;
            RegistryValue = model.ValueName;
            EqualsToValue = model.EqualsToValue;
            NotEqualsToValue = model.NotEqualsToValue;
            RegistryView = model.RegistryView;
            InvertLogic = model.InvertLogic;

            // A missing minimum leaves MinimumVersion null; a malformed string makes the Version
            // constructor throw here, at construction time.
            if (model.MinimumVersion != null)
            {
                MinimumVersion = new Version(model.MinimumVersion);
            }

            this.registryProvider = registryProvider;
        }

        public ValteMex.ReleaseManagement.Model.ConditionResult CanBeInstalled()
        {
            // GetKey throws for key names outside HKEY_LOCAL_MACHINE, so that error reaches the
            // caller rather than becoming a result.
            using (IRegistryKey registryKey = GetKey())
            {
                return EvaluateCondition(registryKey) ? ConditionResult.Allow : ConditionResult.NotAllow;
            }
        }

        /// <summary>
        /// Flips the raw result when InvertLogic is set; the equality branches apply the inversion
        /// inline instead.
        /// </summary>
        private bool CalculateResult(bool result)
        {
            if (!InvertLogic)
            {
                return result;
            }

            return !result;
        }

        /// <summary>
        /// This method processes the registry key. This is expected to work like this if we are checking for equality:
        /// 1. RegistryKey does not exist --> DO install
        /// 2. RegistryKey is not empty && RegistryValue don't exists --> DO install
        /// 3. RegistryKey is not empty && RegistryValue exists && RegistryValue is empty --> do not install
        /// 5. RegistryKey is not empty && RegistryValue exists && RegistryValue contains some value
        ///     5a. EquelsToValue == RegistryValue && Not invert logic -> do install;
        ///     5b. EquelsToValue == RegistryValue && invert logic -> do not install;
        ///     5c. EquelsToValue != RegistryValue && Not invert logic -> do not install;
        ///     5d. EquelsToValue != RegistryValue && invert logic -> do DO install;
        ///
        /// This method processed is if we are checking "less than"
        /// 1. Everything above
        /// 2. RegistryKey is not empty && RegistryValue exists && RegistryValue contains some KNOWN VALUE
        ///     6a. RegistryValue >= Minimum && Not invert logic -> do not install;
        ///     6b. RegistryValue >= Minimum && invert logic -> do install;
        ///     6c. RegistryValue < Minimum && Not invert logic -> do install
        ///     6d. RegistryValue < Minimum && invert logic -> do no install
        ///
        /// </summary>
        /// <param name="registryKey">Registry key to be processed</param>
        /// <returns>True if check was passed, False otherwise</returns>
        private bool EvaluateCondition(IRegistryKey registryKey)
        {
            // A missing key counts as a pass before inversion.
            if (registryKey == null)
            {
                return CalculateResult(true);
            }

            // With no value name configured there is nothing to compare, so the raw result is a
            // fail.
            if (string.IsNullOrEmpty(RegistryValue))
            {
                return CalculateResult(false);
            }

            var value = registryKey.GetValue(RegistryValue);
            // A missing value is treated like a missing key.
            if (value == null)
            {
                return CalculateResult(true);
            }

            var strValue = value.ToString();

            // EqualsToValue takes precedence over NotEqualsToValue; the minimum version is used
            // only when both are empty. Comparisons ignore case, so "Yes" matches "YES".
            if (!string.IsNullOrEmpty(EqualsToValue))
            {
                // logic for EqualsTo

                if (EqualsToValue.Equals(strValue, StringComparison.OrdinalIgnoreCase))
                {
                    return !InvertLogic;
                }
                else
                {
                    return InvertLogic;
                }
            }
            else if (!string.IsNullOrEmpty(NotEqualsToValue))
            {
                // logic for Not Equals
                if (NotEqualsToValue.Equals(strValue, StringComparison.OrdinalIgnoreCase))
                {
                    return InvertLogic;
                }

                return !InvertLogic;
            }

            // logic for minimum version
            if (!TryParseVersion(strValue, out var version))
            {
                return CalculateResult(true);
            }

            // Example: stored "5.1" against minimum "6.0" gives true, so the item installs unless
            // inverted.
            return CalculateResult(version < MinimumVersion);
        }

        private IRegistryKey GetKey()
        {
            var key = RegistryKeyName;

            // Only the local machine hive is supported; the prefix is stripped because the
            // provider takes the hive separately.
            if (key.StartsWith("HKEY_LOCAL_MACHINE\\", StringComparison.OrdinalIgnoreCase))
            {
                key = key.Substring("HKEY_LOCAL_MACHINE\\".Length);
            }
            else
            {
                throw new ArgumentException("Registry Key Name does not start with HKEY_LOCAL_MACHINE\\: " + key);
            }

            return registryProvider.GetKey(RegistryView, key, RegistryHive.LocalMachine);
        }

        private static bool TryParseVersion(string versionString, out Version version)
        {
            // The Version constructor throws on null, empty or malformed input; every such failure
            // maps to false.
            try
            {
                version = new Version(versionString);
                return true;
            }
            catch
            {
                version = null;
                return false;
            }
        }
    }
}
