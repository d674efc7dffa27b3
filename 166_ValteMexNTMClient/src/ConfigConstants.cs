namespace ValteMex.NTM.Client
{
    /// <summary>
    ///     This class hold a NahMaaP Manager related configuration constants.
    /// </summary>
    public static class ConfigConstants
    {
        /// <summary>
        ///     Group name in CustomGroups configuration section for If-Name regex groups validations.
        /// </summary>
        public static readonly string GroupNameRegexesForIfName = "RegexesForIfName";
    }
}
