/*
 * Tells the installer whether to treat the machine as online, and stores the user's choice to hide
 * the no-internet warning in the registry. HasInternetConnection runs the connection check. On
 * success it resets the hide flag to false and returns true. Otherwise it returns the stored hide
 * flag, so a stored choice to hide the warning makes the method report a connection. Registry
 * reads and writes catch every exception and log it as a warning, and a failed read counts as
 * false.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Administration.Utils.Registry;
using System;
using System.ServiceModel;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConnectivityService : IConnectivityService
    {
        private readonly IInternetConnectionChecker internetConnectionChecker;
        private readonly ILogger logger;
        private readonly IRegistryProvider registryProvider;

        public ConnectivityService(IInternetConnectionChecker internetConnectionChecker, IRegistryProvider registryProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(internetConnectionChecker, nameof(internetConnectionChecker));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            // The constructor rejects null for all three dependencies and creates the logger for
            // the runtime type.
            this.internetConnectionChecker = internetConnectionChecker;
            this.registryProvider = registryProvider;
            logger = loggerFactory(GetType());
        }


        public bool HasInternetConnection()
        {
            // A successful check clears any earlier choice to hide the warning. The warning can
            // then appear again on the next failed check.
            if (internetConnectionChecker.CheckConnection())
            {
                SetHideInternetWarning(false);
                return true;
            }
            return GetHideInternetWarning();
        }

        public void SetHideInternetWarning(bool value)
        {
            try
            {
                // The flag is stored as the string "True" or "False" produced by bool.ToString, in
                // a string-kind registry value.
                registryProvider.SetValue("ValteMex\\Installer", "HideInternetWarning", value.ToString(),
                    Microsoft.Win32.RegistryValueKind.String);
            }
            // eating all the exceptions expected or not
            catch (Exception e)
            {
                logger.Warn($"Unable to save HideInternetWarning value to registry.", e);
            }
        }

        public bool GetHideInternetWarning()
        {
            try
            {
                // A missing value yields false. A present value that bool.Parse cannot read, such
                // as "yes", throws FormatException, which is caught below and also yields false.
                if (registryProvider.TryGetValueAsString(RegistryKeys.InstallerRegPath, "HideInternetWarning",
                        out string value))
                {
                    return bool.Parse(value);
                }
                return false;
            }
            // eating all the exceptions expected or not
            catch (Exception e)
            {
                logger.Warn($"Unable to get HideInternetWarning from registry.", e);
                return false;
            }
        }
    }
}
