using System.Linq;
using Castle.Core.Logging;
using Castle.DynamicProxy;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Installer.AuxiliarySuites;
using Xunit;

namespace AdminService.Tests
{
    public class AuxiliarySuitesTests
    {
        // An HA backup server being upgraded with the main installer; texts stay untranslated.
        private class UpgradedHaBackup : IInterceptor
        {
            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_" + nameof(IInstallationSession.InstallationWorkflowType):
                        invocation.ReturnValue = InstallationWorkflow.Upgrade;
                        break;
                    case "get_" + nameof(ICurrentOrionConfiguration.IsHaBackup):
                        invocation.ReturnValue = true;
                        break;
                    case nameof(ITranslator.Translate):
                        invocation.ReturnValue = string.Format((string)invocation.Arguments[0], (object[])invocation.Arguments[1]);
                        break;
                }
            }
        }

        [Fact]
        public void UpgradeOfAnHaBackupWarnsToUseTheScalabilityEnginesInstaller()
        {
            var server = new UpgradedHaBackup();
            var generator = new ProxyGenerator();
            var suite = new AdditionalEnginesCheckSuite(generator.CreateInterfaceProxyWithoutTarget<ICurrentOrionConfiguration>(server),
                generator.CreateInterfaceProxyWithoutTarget<ITranslator>(server), t => NullLogger.Instance);
            var repository = new AuxiliarySuiteRepository(new DiagnosticSuiteBase[] { suite },
                generator.CreateInterfaceProxyWithoutTarget<IInstallationSession>(server));

            var issues = repository.GetAllSuites(new InstallChainModel()).SelectMany(s => s.Run().GetIssues()).ToArray();

            Assert.Equal("Installing Scalability Engine", Assert.Single(issues).Name);
            Assert.Contains("HA Backup", issues[0].Description);
        }
    }
}
