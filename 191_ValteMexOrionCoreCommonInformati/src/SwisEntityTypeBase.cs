using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// The base kind an entity derives from. Unknown is the zero default.
    /// </summary>
    public enum SwisEntityTypeBase
    {
        Unknown = 0,
        ManagedEntity = 1,
        StatisticsEntity = 2,
        CustomPropertiesEntity = 3,
        LogEntity = 4,
        Custom = 5
    }

    /// <summary>
    /// Maps schema base type names onto the enum: the known System types, Unknown for any other
    /// System type, Custom for a type that is not a System type.
    /// </summary>
    public static class SwisEntityTypeBaseUtil
    {
        public static SwisEntityTypeBase Parse(string typeFullName)
        {
            switch (typeFullName)
            {
                case "System.ManagedEntity":
                    return SwisEntityTypeBase.ManagedEntity;
                case "System.StatisticsEntity":
                    return SwisEntityTypeBase.StatisticsEntity;
                case "System.CustomPropertiesEntity":
                    return SwisEntityTypeBase.CustomPropertiesEntity;
                case "System.LogEntity":
                    return SwisEntityTypeBase.LogEntity;
            }

            return typeFullName != null && typeFullName.StartsWith("System.", StringComparison.Ordinal)
                ? SwisEntityTypeBase.Unknown
                : SwisEntityTypeBase.Custom;
        }
    }
}
