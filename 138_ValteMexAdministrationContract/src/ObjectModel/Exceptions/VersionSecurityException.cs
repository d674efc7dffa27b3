/*
 * Installer exception that can only be created through its factory, since both constructors are
 * protected. CreateException translates a fixed explanation about upgrading older scalability
 * engines and fills its placeholder with an http address for the polling-engines settings page on
 * the given main poller host.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Installer.i18n;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class VersionSecurityException : BaseInstallerException
    {
        protected VersionSecurityException(string message)
            : base(message, "", "", "")
        {
        }

        protected VersionSecurityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public static VersionSecurityException CreateException(ITranslator translator, string mainPollerHostName)
        {
            // The host name is inserted as is, so a null name leaves nothing between the scheme
            // and the path.
            var url = "http://" + mainPollerHostName + "/apps/settings/polling-engines-details";
            var template = "This version of the Platform Installer cannot be used to upgrade older scalability engines. Either upgrade your Main Polling Engine to the latest version of the ValteMex Platform, or use a previous version of the Platform Installer. To get a supported version of the installer, in the ValteMex Platform Web Console go to Settings > All Settings > Polling Engines. {0}";
            return new VersionSecurityException(translator.Translate(template, url));
        }
    }
}
