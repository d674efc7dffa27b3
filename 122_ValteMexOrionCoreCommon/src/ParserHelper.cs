/*
 * Turns raw codes, which arrive boxed as objects, into display strings from the Resources class.
 * The numeric converters read the value through ToString and int.TryParse, and each returns one
 * fixed string for an unmatched integer and another for null or unparsable input. The audit
 * converter instead matches exact text names and returns unknown names unchanged. The methods keep
 * no state and do not call each other.
 */
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Core.Common
{
    public static class ParserHelper
    {
        /// <summary>
        /// Codes 1 and 2 get their own strings, and every other integer gets REPORTPARSER_YK0_10.
        /// Null, or text that is not an integer, gives StatusDesc_Unknown. For example, a boxed
        /// long 2 prints as "2", parses, and takes case 2.
        /// </summary>
        public static string ConvertDirection(object direction)
        {
            int directionint;

            // TryParse reads the ToString text as a plain integer, so text such as "1.0" or "abc"
            // fails and falls through to the Unknown return.
            if (direction != null && int.TryParse(direction.ToString(), out directionint))
            {
                switch (directionint)
                {
                    case 1:
                        return Resources.REPORTPARSER_YK0_18;
                    case 2:
                        return Resources.REPORTPARSER_YK0_19;
                    default:
                        return Resources.REPORTPARSER_YK0_10;
                }
            }

            // Reached for null input or for text that int.TryParse rejects, such as "abc" or the
            // out-of-range "3000000000".
            return Resources.StatusDesc_Unknown;
        }

        /// <summary>
        /// Unlike the other numeric converters, this one returns REPORTPARSER_YK0_10 both for an
        /// unmatched integer and for null or unparsable input, so it never yields
        /// StatusDesc_Unknown.
        /// </summary>
        public static string ConvertStatsName(object statsName)
        {
            int statsNameint;

            if (statsName != null && int.TryParse(statsName.ToString(), out statsNameint))
            {
                switch (statsNameint)
                {
                    case 1:
                        return Resources.REPORTPARSER_YK0_15;
                    case 2:
                        return Resources.REPORTPARSER_YK0_16;
                    case 3:
                        return Resources.REPORTPARSER_YK0_17;
                    default:
                        return Resources.REPORTPARSER_YK0_10;
                }
            }

            return Resources.REPORTPARSER_YK0_10;
        }

        /// <summary>
        /// Both 0 and any integer outside 1 to 4 give REPORTPARSER_YK0_10. Values 1 through 4 map
        /// to YK0_11 through YK0_14, and null or non-integer input gives StatusDesc_Unknown.
        /// </summary>
        public static string ConvertFailOverState(object failoverState)
        {
            int failoverStateint;

            if (failoverState != null && int.TryParse(failoverState.ToString(), out failoverStateint))
            {
                switch (failoverStateint)
                {
                    case 0:
                        return Resources.REPORTPARSER_YK0_10;
                    case 1:
                        return Resources.REPORTPARSER_YK0_11;
                    case 2:
                        return Resources.REPORTPARSER_YK0_12;
                    case 3:
                        return Resources.REPORTPARSER_YK0_13;
                    case 4:
                        return Resources.REPORTPARSER_YK0_14;
                    default:
                        return Resources.REPORTPARSER_YK0_10;
                }
            }

            return Resources.StatusDesc_Unknown;
        }

        /// <summary>
        /// Values 1 through 9 map in order to YK0_1 through YK0_9, so 7 returns REPORTPARSER_YK0_7.
        /// Zero, negatives and values above 9 share YK0_10, and null or non-integer input gives
        /// StatusDesc_Unknown.
        /// </summary>
        public static string ConvertSyncState(object syncState)
        {
            int syncStateint;

            if (syncState != null && int.TryParse(syncState.ToString(), out syncStateint))
            {
                switch (syncStateint)
                {
                    case 0:
                        return Resources.REPORTPARSER_YK0_10;
                    case 1:
                        return Resources.REPORTPARSER_YK0_1;
                    case 2:
                        return Resources.REPORTPARSER_YK0_2;
                    case 3:
                        return Resources.REPORTPARSER_YK0_3;
                    case 4:
                        return Resources.REPORTPARSER_YK0_4;
                    case 5:
                        return Resources.REPORTPARSER_YK0_5;
                    case 6:
                        return Resources.REPORTPARSER_YK0_6;
                    case 7:
                        return Resources.REPORTPARSER_YK0_7;
                    case 8:
                        return Resources.REPORTPARSER_YK0_8;
                    case 9:
                        return Resources.REPORTPARSER_YK0_9;
                    default:
                        return Resources.REPORTPARSER_YK0_10;
                }
            }

            return Resources.StatusDesc_Unknown;
        }

        /// <summary>
        /// Matches the action type text against the listed "Orion." names. Any other text is
        /// returned as it is, and null input returns null rather than a resource string.
        /// </summary>
        public static string ConvertAuditActionType(object actionType)
        {
            if (actionType != null)
            {
                // The string switch compares ordinally and is case-sensitive, so a different
                // casing or extra whitespace misses every case.
                switch (actionType.ToString())
                {
                    case "Orion.UserLogin":
                        return Resources.SQLDATA_SO0_0;
                    case "Orion.UserLogout":
                        return Resources.SQLDATA_SO0_1;
                    case "Orion.UserAdded":
                        return Resources.SQLDATA_SO0_2;
                    case "Orion.UserDeleted":
                        return Resources.SQLDATA_SO0_3;
                    case "Orion.AlertAcknowledged":
                        return Resources.SQLDATA_SO0_4;
                    case "Orion.AlertNoteChanged":
                        return Resources.SQLDATA_JM0_0;
                    case "Orion.ViewChanged":
                        return Resources.SQLDATA_SO0_5;
                    case "Orion.CustomPropertyAdded":
                        return Resources.SQLDATA_SO0_21;
                    case "Orion.CustomPropertyDeleted":
                        return Resources.SQLDATA_SO0_22;
                    case "Orion.CustomPropertyChanged":
                        return Resources.SQLDATA_SO0_6;
                    case "Orion.ListResourcesAdded":
                        return Resources.SQLDATA_SO0_7;
                    case "Orion.ListResourcesDeleted":
                        return Resources.SQLDATA_SO0_8;
                    case "Orion.ListResourcesChanged":
                        return Resources.SQLDATA_SO0_9;
                    case "Orion.SettingsChanged":
                        return Resources.SQLDATA_SO0_11;
                    case "Orion.GroupAdded":
                        return Resources.SQLDATA_SO0_12;
                    case "Orion.GroupDeleted":
                        return Resources.SQLDATA_SO0_13;
                    case "Orion.GroupChanged":
                        return Resources.SQLDATA_SO0_14;
                    case "Orion.NodeAdded":
                        return Resources.SQLDATA_SO0_15;
                    case "Orion.NodeDeleted":
                        return Resources.SQLDATA_SO0_16;
                    case "Orion.NodeManaged":
                        return Resources.SQLDATA_SO0_17;
                    case "Orion.NodeUnmanaged":
                        return Resources.SQLDATA_SO0_18;
                    case "Orion.NodePollingEngineMoved":
                        return Resources.SQLDATA_SO0_19;
                    case "Orion.NodeChanged":
                        return Resources.SQLDATA_SO0_20;
                    case "Orion.ContainerMemberDefinitionAdded":
                        return Resources.SQLDATA_VS0_0;
                    case "Orion.ContainerMemberDefinitionDeleted":
                        return Resources.SQLDATA_VS0_1;
                    case "Orion.ContainerMemberDefinitionChanged":
                        return Resources.SQLDATA_VS0_2;
                    case "Orion.ThresholdChanged":
                        return Resources.SQLDATA_DP0_1;
                    case "Orion.TechnologyPollingAssignmentChanged":
                        return Resources.SQLDATA_MD0_5;
                    default:
                        // Unrecognized names are returned unchanged rather than mapped to a
                        // generic label.
                        return actionType.ToString();
                }
            }

            // Null input gives null here, while the numeric converters return a resource string
            // for null.
            return null;
        }
    }
}
