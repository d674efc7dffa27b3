namespace ValteMex.Orion.Core.Common.Enums;

/// <summary>
/// Acknowledge is 1 and Cancel is 2, so default 0 names no member.
/// </summary>
public enum ScanOperationEnum
{
    Acknowledge = 1,
    Cancel
}
