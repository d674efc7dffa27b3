namespace ValteMex.Orion.Core.Common.EntityMonitor;

/// <summary>
/// Only creation and deletion are modelled. No update kind is defined.
/// </summary>
public enum EntityChangeKind
{
    /// <summary>
    /// A creation event.
    /// </summary>
    Create,

    /// <summary>
    /// A deletion event.
    /// </summary>
    Delete
}
