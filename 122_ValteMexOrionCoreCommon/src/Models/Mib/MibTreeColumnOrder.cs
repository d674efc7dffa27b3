/*
 * Explicit column indices, 0 to 11, for MIB tree data; each value fixes one column position, so
 * changing a number shifts that column.
 */
namespace ValteMex.Orion.Core.Common.Models.Mib
{
    public enum MibTreeColumnOrder
    {
        TreeIndex = 0,
        TreeMIB = 1,
        TreeName = 2,
        TreePrimary = 3,
        TreeOID = 4,
        TreeDescription = 5,
        TreeAccess = 6,
        TreeStatus = 7,
        TreeUnits = 8,
        TreeEnum = 9,
        TreeTypeS = 10,
        ChildCount = 11
    }
}
