/*
 * Maps the package type read through the registry wrapper to a ServerRole that also carries the HA
 * backup flag. It then reports the role's server type and standby flag as two events through the
 * OIP handler before returning the role. Both registry values are read before the switch, so an
 * unsupported package type throws only after both reads and before any event is sent.
 */
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Orion.Core.Common;


namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class OrionServerTypeDetector : IOrionServerTypeDetector
    {
        private readonly IRegistrySettingsWrapper registrySettingsWrapper;
        private readonly IOipHandler oipHandler;

        public OrionServerTypeDetector(IRegistrySettingsWrapper registrySettingsWrapper, IOipHandler oipHandler)
        {
            Contract.Utils.Require.NotNull(registrySettingsWrapper, nameof(registrySettingsWrapper));
            Contract.Utils.Require.NotNull(registrySettingsWrapper, nameof(registrySettingsWrapper));

            this.registrySettingsWrapper = registrySettingsWrapper;
            this.oipHandler = oipHandler;
        }

        /// <summary>
        /// Only WebOnly, Full and AdditionalPoller are mapped, to AdditionalWebsite, MainPoller and
        /// AdditionalPoller respectively. Every other package type throws
        /// UnsupportedOrionServerTypeException, so callers get either a role or an exception, never
        /// null.
        /// </summary>
        public ServerRole GetOrionServerType()
        {
            PackageType serverType = registrySettingsWrapper.OrionPackageType();
            bool isHaBackup = registrySettingsWrapper.IsHaBackup();

            ServerRole serverRole;
            switch (serverType)
            {
                case PackageType.WebOnly: serverRole = CreateServerRole(OrionServerType.AdditionalWebsite, isHaBackup); break;
                case PackageType.Full: serverRole = CreateServerRole(OrionServerType.MainPoller, isHaBackup); break;
                case PackageType.AdditionalPoller: serverRole = CreateServerRole(OrionServerType.AdditionalPoller, isHaBackup); break;
                default: throw new UnsupportedOrionServerTypeException($"Detected unsupported OrionServerType: {serverType}.");
            }

            // Events are sent only once a role has been built, so a failed detection produces no
            // events. The installation type goes out as the string EnumTools.GetName returns, and
            // the standby flag as the text of a bool.
            oipHandler.SendEvent(OipStrings.InstallationType, Utils.EnumTools.GetName(serverRole.ServerType), true);
            oipHandler.SendEvent(OipStrings.IsStandby, serverRole.IsHa.ToString(), true);

            return serverRole;
        }

        private ServerRole CreateServerRole(OrionServerType orionServerType, bool isHaBackup)
        {
            return new ServerRole(orionServerType, isHaBackup);
        }
    }
}
