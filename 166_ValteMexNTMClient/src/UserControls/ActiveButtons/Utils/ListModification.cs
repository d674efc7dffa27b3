namespace ValteMex.NTM.Client.UserControls.ActiveButtons.Utils
{
    /// <summary>
    /// Kinds of list change. The values are explicit numbers, so reordering the members does not
    /// change their values.
    /// </summary>
    internal enum ListModification
    {
        // Summary:
        //     The list was cleared.
        Cleared = 0,
        //
        // Summary:
        //     An item was added to the list.
        ItemAdded = 1,
        //
        // Summary:
        //     An item was modified in the list.
        ItemModified = 2,
        //
        // Summary:
        //     An item was removed from the list.
        ItemRemoved = 3,
        //
        // Summary:
        //     A range of items was added to the list.
        RangeAdded = 4,
        //
        // Summary:
        //     A range of items was removed from the list.
        RangeRemoved = 5,
    }
}
