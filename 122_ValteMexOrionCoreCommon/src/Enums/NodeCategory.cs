namespace ValteMex.Orion.Core.Common.Enums;

public enum NodeCategory
{
    /// <summary>
    /// Explicit values, most likely because the category is stored as a number. Keep them stable.
    /// </summary>
    Other = 0x0,
    Network = 0x1,
    Server = 0x2,
    Printer = 0x3,
    UPS = 0x4,
    VoIP = 0x5,
    /// <summary> No category could be found for the node. </summary>
    Unknown = 0x6
}
