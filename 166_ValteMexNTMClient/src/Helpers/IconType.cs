namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// Icon types in order specified in the IconRuleList
    /// </summary>
    public enum IconType
    {
        /// <summary>
        /// Values follow the rule list order, so they must keep their numbers.
        /// </summary>
        Default = 0,
        Bordered = 1
    }
}
