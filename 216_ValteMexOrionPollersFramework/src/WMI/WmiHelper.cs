using ValteMex.Net.WMI;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Pollers.Framework.WMI
{
    public static class WmiHelper
    {
        /// <summary>
        /// True when the node answers a WMI query (its Win32_ComputerSystem) with the account;
        /// a failure is thrown as WmiExceptionBase with throwOnError, else gives false.
        /// </summary>
        public static bool ValidateNode(WmiGlobalSettings globalSettings, WmiSettings settings, UsernamePasswordCredential credential, bool throwOnError)
        {
            var request = new WmiRequest
            {
                TargetComputer = settings.TargetIP.ToString(),
                ObjectQuery = WmiQueryBuilder.GetSelectQuery("Win32_ComputerSystem", new[] { "Name" }),
                Credential = new System.Net.NetworkCredential(credential.Username, credential.Password),
                Retries = globalSettings.WmiRetries,
                RetryInterval = globalSettings.WmiRetryInterval
            };
            try
            {
                using (var data = new WmiManager().Query(request))
                {
                    return data.Read();
                }
            }
            catch (WmiExceptionBase)
            {
                if (throwOnError)
                    throw;
                return false;
            }
        }
    }
}
