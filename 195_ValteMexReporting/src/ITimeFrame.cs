using System;

namespace ValteMex.Reporting
{
    /// <summary>
    /// Time frame as seen by a data query
    /// </summary>
    [ImplementByCoreOnly]
    public interface ITimeFrame
    {
        /// <summary>
        /// Resolved bounds of the frame, as opposed to its stored relative definition.
        /// </summary>
        String ComputedNameShort { get; }
        String ComputedNameLong { get; }
        DateTime Start { get; }
        DateTime End { get; }
    }
}
