/*
 * Writes one setting's value through SWIS. UpdateSettingValue opens a context from the injected
 * factory, looks up the setting's Uri by name, then updates that entity's Value property. Each
 * call creates its own context, and the using block disposes it even when the lookup throws.
 */
using System;

using ValteMex.InformationService.Contract2;
using ValteMex.Orion.LogMgmt.Common.Swis;

namespace ValteMex.Orion.LogMgmt.Common.Settings
{
    internal class SwisSettingsDal: ISettingsDal
    {
        private readonly ILogSwisConnectionFactory swisFactory;

        public SwisSettingsDal(ILogSwisConnectionFactory swisFactory)
        {
            // Rejecting null here makes a missing factory fail at construction rather than on the
            // first update.
            if (swisFactory == null)
                throw new ArgumentNullException(nameof(swisFactory));

            this.swisFactory = swisFactory;
        }

        public void UpdateSettingValue(string settingName, string value)
        {
            using (var swisClient = swisFactory.CreateContext())
            {
                const string query = @"SELECT Uri FROM Orion.Setting WHERE Name = @settingName";

                // nameof yields "settingName", which matches @settingName in the query. Renaming
                // the parameter changes this key but not the query text, so the two must be
                // changed together.
                var parameters = new PropertyBag { { nameof(settingName), settingName } };

                var result = swisClient.Query(query, parameters);

                // An unknown name throws before any update is sent, so nothing is written.
                if (result.Rows.Count == 0)
                {
                    throw new ArgumentException("Setting '" + settingName + "' was not recognized.", nameof(settingName));
                }

                // If more than one row matches, only the first row's Uri is used.
                var settingUri = result.Rows[0]["Uri"].ToString();

                var settingValues = new PropertyBag { { "Value", value } };

                // The value is sent as the given string, without conversion.
                swisClient.Update(settingUri, settingValues);
            }
        }
    }
}
