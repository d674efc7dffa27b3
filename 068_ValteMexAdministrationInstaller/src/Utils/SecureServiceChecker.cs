namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract.Utils;

    public class SecureServiceChecker : ISecureServiceChecker
    {
        private static readonly Version secureSwaVersion = new Version("2.1.0.0");

        private readonly ICurrentSetupInfo setupInfo;

        public SecureServiceChecker(ICurrentSetupInfo setupInfo)
        {
            Require.NotNull(setupInfo, nameof(setupInfo));

            this.setupInfo = setupInfo;
        }

        public bool IsVersionSecure(Version version)
        {
            return version >= secureSwaVersion;
        }

        /// <summary>
        /// Reports true when no SWA component is installed, or every installed one is at least the
        /// secure version. If reading the components throws, the result is false.
        /// </summary>
        public bool IsInstalled()
        {
            try
            {
                return !this.setupInfo.Components.Any(x => x.IsEqual("SWA") && x.Version < secureSwaVersion);
            }
            catch
            {
                return false;
            }
        }

        public bool IsIncluded(IEnumerable<InstallChainItem> chainItems)
        {
            // The product id match ignores case. Throws if chainItems is null.
            return chainItems.Any(x => x.ProductId.Equals("SWA", StringComparison.InvariantCultureIgnoreCase) && x.ProductVersion >= secureSwaVersion);
        }
    }
}
