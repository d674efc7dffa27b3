namespace ValteMex.NTM.Common.Enums.Merging
{
    /// <summary>
    /// Implicit numbering from 0, so New is the default value.
    /// </summary>
    public enum MergedStatus
    {
        New,

        Known,

        Removed,

        Updated,

        /// <summary>
        /// A known node that the user has edited: the merge keeps the user's changes.
        /// </summary>
        Edited
    }
}
