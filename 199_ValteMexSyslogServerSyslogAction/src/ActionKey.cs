using System;

namespace ValteMex.SyslogServer.SyslogAction
{
    /// <summary>
    /// Dictionary key of ActionManager: the handler type together with its settings.
    /// </summary>
    internal struct ActionKey : IEquatable<ActionKey>
    {
        public ActionIdentifier ActionIdentifier { get; set; }

        public Type ActionSystemType { get; set; }

        public bool Equals(ActionKey other)
        {
            return Equals(ActionIdentifier, other.ActionIdentifier) && ActionSystemType == other.ActionSystemType;
        }

        public override bool Equals(object obj)
        {
            return obj is ActionKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            return unchecked((ActionIdentifier?.GetHashCode() ?? 0) * 397 ^ (ActionSystemType?.GetHashCode() ?? 0));
        }
    }
}
