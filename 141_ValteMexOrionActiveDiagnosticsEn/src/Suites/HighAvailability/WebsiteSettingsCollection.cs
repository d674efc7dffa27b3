/*
 * Holds one pool's fetched website settings, each paired with its member, and picks the reference
 * member that the others are compared against.
 */
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Orion.HighAvailability.Api.Model;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
    internal class WebsiteSettingsCollection : List<(PoolMember poolMember, WebsiteSettings websiteSettings)>
    {
        /// <summary>
        /// Holds the enum name of MainPoller, which is compared case-sensitively with each member's
        /// PoolMemberType string.
        /// </summary>
        private static readonly string s_mainPollerMemberType = Enum.GetName(typeof(OrionPoolMemberTypeEnum), OrionPoolMemberTypeEnum.MainPoller);

        public (PoolMember poolMember, WebsiteSettings websiteSettings) MainPollerOrDefault()
        {
            var mainPoller = Find(s => s.poolMember.PoolMemberType == s_mainPollerMemberType);

            // Find returns a default tuple with both parts null when nothing matches. In that case
            // the first entry is used, or a default tuple if the collection is empty.
            if (mainPoller.poolMember != null || mainPoller.websiteSettings != null)
            {
                return mainPoller;
            }
            return (Count > 0 ? this[0] : default);
        }
    }
}
