using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using ValteMex.Orion.Installer;
using Xunit;

namespace Installer.Tests
{
    public class InstallerTests
    {
        private const string OrionKey = @"SOFTWARE\ValteMex\Orion";
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        // The bootstrapper's pre-install check, as its (absent) wizard runs it: Detect with the Burn engine,
        // which this detector does not use. Returns the blocker's message, or null when setup may go on.
        private static string DetectUpgradeBlocker()
        {
            var type = typeof(Hostname).Assembly.GetType("ValteMex.Orion.Installer.WarningAndBlockerDetection.UpgradeAvailabilityDetector");
            object info = type.GetMethod("Detect").Invoke(Activator.CreateInstance(type, true), new object[] { null });
            return (string)info?.GetType().GetProperty("Message").GetValue(info);
        }

        // 155's NPM rule: NPM 2020.2 needs Core 2020.2 or later; the bundle ships Core 2017.1.
        [Fact]
        public void InstalledNpmNewerThanShippedCoreBlocksSetup()
        {
            Assert.Null(DetectUpgradeBlocker());

            using (var npm = Registry.LocalMachine.CreateSubKey(OrionKey + @"\NPM"))
            {
                npm.SetValue("Version", "2020.2");
            }
            try
            {
                string message = DetectUpgradeBlocker();

                Assert.Contains("UpgradeIsNotPossibleSupportMessage Orion", message);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(OrionKey + @"\NPM", false);
            }
        }

        // An Orion 8 found under the uninstall entries counts as version 8.0, below the minimum 2014.1.
        [Fact]
        public void LegacyOrionBelowMinimumVersionBlocksUpgrade()
        {
            const string orion8 = UninstallKey + @"\ValteMex Orion Version 8";
            using (var key = Registry.LocalMachine.CreateSubKey(orion8))
            {
                key.SetValue("DisplayName", "ValteMex Orion Version 8.5");
            }
            try
            {
                string message = DetectUpgradeBlocker();

                Assert.Contains("UpgradeIsNotPossibleCurrentVersion 8.0", message);
                Assert.Contains("UpgradeIsNotPossibleMinimumVersion 2014.1", message);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(orion8, false);
            }
        }

        // The installer's settings store reads back what it wrote: a double under a comma locale, and an enum.
        [Fact]
        public void RegistrySettingsReadBackDoubleAndEnum()
        {
            var helper = typeof(Hostname).Assembly.GetType("ValteMex.Orion.Installer.RegistryHelper");
            Func<string, Type, object[], object> call = (name, type, args) => helper.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == 2).MakeGenericMethod(type).Invoke(null, args);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                call("WriteRegistry", typeof(double), new object[] { "TestRatio", 1.5 });
                call("WriteRegistry", typeof(DayOfWeek), new object[] { "TestDay", DayOfWeek.Friday });

                Assert.Equal(1.5, (double)call("ReadRegistry", typeof(double), new object[] { "TestRatio", 0.0 }));
                Assert.Equal(DayOfWeek.Friday, (DayOfWeek)call("ReadRegistry", typeof(DayOfWeek), new object[] { "TestDay", DayOfWeek.Sunday }));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(OrionKey + @"\Improvement", true))
                {
                    key?.DeleteValue("TestRatio", false);
                    key?.DeleteValue("TestDay", false);
                }
            }
        }

        [Fact]
        public void HostnameRuleAllowsFifteenLettersDigitsHyphensAndDots()
        {
            Assert.True(Hostname.VerifyRFCStandard("orion-01.lab"));
            Assert.False(Hostname.VerifyRFCStandard("orion_01"));
            Assert.False(Hostname.VerifyRFCStandard("orion-server-0001"));
            Assert.False(Hostname.VerifyRFCStandard(string.Empty));
        }

        // After install the bootstrapper removes the bundle's own "ValteMex Orion" uninstall entries.
        [Fact]
        public void DecoratorRemovesOnlyTheBundlesUninstallEntry()
        {
            string bundle = UninstallKey + @"\{" + Guid.NewGuid() + "}";
            string other = UninstallKey + @"\{" + Guid.NewGuid() + "}";
            using (var key = Registry.LocalMachine.CreateSubKey(bundle))
            {
                key.SetValue("DisplayName", "ValteMex Orion");
                key.SetValue("Publisher", "ValteMex, Inc.");
            }
            using (var key = Registry.LocalMachine.CreateSubKey(other))
            {
                key.SetValue("DisplayName", "ValteMex Orion");
                key.SetValue("Publisher", "Someone else");
            }
            try
            {
                UninstallStringDecorator.Decorate();

                Assert.Null(Registry.LocalMachine.OpenSubKey(bundle));
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(other));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(bundle, false);
                Registry.LocalMachine.DeleteSubKeyTree(other, false);
            }
        }
    }
}
