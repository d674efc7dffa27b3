namespace ValteMex.NTM.Common.Enums.Merging
{
    /// <summary>
    /// Undefined is 0, so an unset field reads as Undefined.
    /// </summary>
    public enum DiscoverySavingMode
    {
        Undefined = 0,

        Automatically = 1,

        Manually = 2,

        NewMap = 3,

        /// <summary>
        /// Each run's result is merged with the latest stored result.
        /// </summary>
        Merge = 4,

        /// <summary>
        /// Each run's result replaces the latest stored result.
        /// </summary>
        ReplaceWithLatestDiscoveryResult = 5
    }
}
