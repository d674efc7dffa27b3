using ValteMex.Orion.Common;

namespace ValteMex.Orion.Licensing.Initialization
{
    /// <summary>
    /// The Orion core settings that the licensing store reads, taken from the core settings key
    /// (see <see cref="OrionConfiguration"/>); a missing value reads as null.
    /// </summary>
    internal static class OrionCommonConfigurationDuped
    {
        public static string OrionImprovementUserID => OrionConfiguration.GetCoreSetting("OrionImprovementUserID") as string;
    }
}
