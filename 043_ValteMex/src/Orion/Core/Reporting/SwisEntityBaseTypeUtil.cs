/*
 * Maps a full entity type name to the matching SwisEntityBaseType value.
 */
namespace ValteMex.Orion.Core.Reporting {
    public class SwisEntityBaseTypeUtil
    {
        public static SwisEntityBaseType Parse(string typeFullName)
        {
            // The match is exact and case-sensitive; null and every other name fall to Unknown.
            switch (typeFullName)
            {
                case "System.ManagedEntity":
                    return SwisEntityBaseType.ManagedEntity;
                case "System.StatisticsEntity":
                    return SwisEntityBaseType.StatisticsEntity;
                case "System.CustomPropertiesEntity":
                    return SwisEntityBaseType.CustomPropertiesEntity;
                default:
                    return SwisEntityBaseType.Unknown;
            }
        }
    }
}
