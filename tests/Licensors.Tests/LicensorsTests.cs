using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.NTUtilities.COMWrapper;
using ValteMex.NTUtilities.Licensor;
using Xunit;

namespace Licensors.Tests
{
    // The programs' Main starts with TelneLor's strong-name check, which under Mono stops at the
    // mscoree P/Invoke (the last test); the other tests start behind it, where Main goes on.
    public class LicensorsTests
    {
        // The licensing web service: the stand-in on this machine, which refuses every request.
        private static readonly Stubs.LicensingServer Server = new Stubs.LicensingServer(0).Start();

        static LicensorsTests()
        {
            Environment.SetEnvironmentVariable("SW_LICENSING_ENDPOINT", Server.Url);
        }

        private static Type Program(string assembly) => Assembly.Load(assembly).GetType(assembly + ".Program");

        private static object Call(Type program, string method, params object[] args) =>
            program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, args);

        private static Dictionary<string, string> SilentArguments() => new Dictionary<string, string>
        {
            { "key", "TEST-KEY" }, { "email", "a@b.c" }, { "firstname", "" }, { "lastname", "" }, { "phone", "" },
            { "proxy", "" }, { "proxyport", "" }, { "proxyuser", "" }, { "proxypass", "" }
        };

        [Theory]
        [InlineData("ValteMex.NTUtilities.Licensor")]
        [InlineData("ValteMex.MRC.Licensor")]
        public void SilentActivationFindsNoLicenseInTheEmptyStore(string licensor)
        {
            // No licence and no evaluation file: the activation gets no licence to activate.
            var e = Assert.Throws<TargetInvocationException>(() => Call(Program(licensor), "RunLicensingWindow", true, SilentArguments()));
            Assert.IsType<NullReferenceException>(((AggregateException)e.InnerException).Flatten().InnerException);
        }

        [Fact]
        public void StatusWindowShowsThatNoLicenseWasLoaded()
        {
            using (var form = new MainForm(null))
            {
                form.Show();
                Assert.Equal("TelneLor Remote Support", form.Text);
                Assert.Contains("(The license could not be loaded)", form.Controls["licenseDetails"].Text);
                form.Close();
            }
        }

        [Theory]
        [InlineData(LicenseType.Evaluation, LicenseType.Commercial, 1)]
        [InlineData(LicenseType.Commercial, LicenseType.Evaluation, 0)]
        [InlineData(LicenseType.Commercial, LicenseType.Commercial, 1)]
        public void MrcLicensorPicksTheBetterLicense(LicenseType mrc, LicenseType ntu, int better)
        {
            var licenses = new ILicenseDetail[] { new LicenseDetail(new DeserializedLicense { LicenseType = mrc }), new LicenseDetail(new DeserializedLicense { LicenseType = ntu }) };
            Assert.Same(licenses[better], Call(Program("ValteMex.MRC.Licensor"), "GetBetterLicense", licenses[0], licenses[1]));
            Assert.Same(licenses[1], Call(Program("ValteMex.MRC.Licensor"), "GetBetterLicense", null, licenses[1]));
        }

        [Fact]
        public void ComWrapperFindsNoLicenseInTheEmptyStore()
        {
            // what the constructor sets after its check
            var wrapper = (LicenseManagerWrapper)FormatterServices.GetUninitializedObject(typeof(LicenseManagerWrapper));
            typeof(LicenseManagerWrapper).GetField("licServices", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(wrapper, new LicenseServiceSource().Services());

            Assert.Throws<IndexOutOfRangeException>(() => wrapper.GetLicense(false));
        }

        [Fact]
        public void Gen4CheckerStopsAtTheSignatureCheck()
        {
            var reported = false;
            Assert.Throws<DllNotFoundException>(() => TelneLor.LicensingGen4Checker.CheckLicensingGen4(
                typeof(LicenseServiceSource).Assembly.Location, message => reported = true));
            Assert.False(reported);
        }
    }
}
