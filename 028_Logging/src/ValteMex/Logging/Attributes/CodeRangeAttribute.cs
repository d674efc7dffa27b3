using System;

namespace ValteMex.Logging.Attributes
{
    /// <summary>
    /// Marks the range of log event codes, start and end included, that a group of code
    /// definitions may use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class CodeRangeAttribute : Attribute
    {
        public CodeRangeAttribute(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; }

        public int End { get; }
    }
}
