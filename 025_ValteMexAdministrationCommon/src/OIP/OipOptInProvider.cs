/*
 * Reads and writes the OIP opt-in flags in the registry through IOipRegistry. The OptIn flag is
 * stored as a DWORD, while OipSetByUser and OIPAutoOptIn are stored as strings. The setters for
 * the string flags log a warning and carry on if the write fails; SetOptIn lets any exception
 * through.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.OIP
{
    public class OipOptInProvider : IOipOptInProvider
    {
        private readonly IOipRegistry oipRegistry;
        private readonly ILogger logger;

        public OipOptInProvider(IOipRegistry oipRegistry, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(oipRegistry, nameof(oipRegistry));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.oipRegistry = oipRegistry;
            this.logger = loggerFactory(this.GetType());
        }

        public bool GetOptIn()
        {
            // A nonzero DWORD means opted in and zero means not.
            return Convert.ToBoolean(oipRegistry.GetValueKeyAsInt32("OptIn"));
        }

        public void SetOptIn(bool oipChecked)
        {
            oipRegistry.SetKey("OptIn", oipChecked, RegistryValueKind.DWord);
        }

        public bool GetOipSetByUser()
        {
            // A missing or unparsable value (anything other than true or false, in any letter
            // case) counts as false.
            bool.TryParse(this.oipRegistry.GetValueKeyAsString("OipSetByUser"), out var isOipSetByUser);
            return isOipSetByUser;
        }

        public void SetOipSetByUser(bool isSetByUser)
        {
            try
            {
                // The bool is handed over as an object and stored with the String kind, so it is
                // read back with bool.TryParse.
                this.oipRegistry.SetKey("OipSetByUser", isSetByUser, RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                this.logger.Warn($"Can not set key {"OipSetByUser"} on value {isSetByUser} to registry", ex);
            }
        }

        public bool GetOIPAutoOptIn()
        {
            // Same parsing as GetOipSetByUser: a missing or unparsable value gives false.
            bool.TryParse(this.oipRegistry.GetValueKeyAsString("OIPAutoOptIn"), out var result);
            return result;
        }

        public void SetOIPAutoOptIn(bool isForced)
        {
            try
            {
                this.oipRegistry.SetKey("OIPAutoOptIn", isForced, RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                this.logger.Warn($"Can not set key {"OIPAutoOptIn"} on value {isForced} to registry", ex);
            }
        }
    }
}
