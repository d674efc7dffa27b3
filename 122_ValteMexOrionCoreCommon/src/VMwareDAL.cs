/*
 * Reads the ESX API timeout setting, falling back to DefaultESXAPITimeout when the setting is
 * missing or not positive.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
    public class VMwareDAL
    {
        private static Log log = new Log();

        public static readonly int DefaultESXAPITimeout = 30000;

        public static int GetVMwareEXSAPITimeout()
        {
            using (var tmp = SqlHelper.GetTextCommand("SELECT CurrentValue FROM Settings WHERE SettingID LIKE 'SWNetPerfMon-Settings-ESX API Timeout%'"))
            {
                object APITimeout = SqlHelper.ExecuteScalar(tmp);
                // The LIKE pattern matches any setting ID that starts with that text. Null,
                // DBNull, 0 or -5 all give 30000, while 45000 is returned as it is.
                int timeout = (APITimeout == null || Convert.IsDBNull(APITimeout)) ? DefaultESXAPITimeout : Convert.ToInt32(APITimeout);
                return (timeout > 0) ? timeout : DefaultESXAPITimeout;
            }
        }
    }
}
