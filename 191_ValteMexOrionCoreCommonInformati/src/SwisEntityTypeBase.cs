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
        LogEntity = 4
    }
}
