/*
 * Toolbar actions numbered implicitly from zero, so reordering members changes their values.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public enum ToolbarButtonEnum
    {
        Edit,
        EditAndDuplicate,
        Assign,
        ChangeScan,
        ExportToFile,
        ExportToThwack,
        Import,
        Delete
    }
}
