using System;
using System.Linq;

namespace ValteMex.SyslogServer.SyslogAction
{
    /// <summary>
    /// Identifies an action's settings: two identifiers are equal when their settings hold the same
    /// strings in the same order.
    /// </summary>
    internal class ActionIdentifier : IEquatable<ActionIdentifier>
    {
        private readonly string[] actionInfo;

        public ActionIdentifier(string[] actionInfo)
        {
            this.actionInfo = actionInfo ?? new string[0];
        }

        public bool Equals(ActionIdentifier other)
        {
            return other != null && this.actionInfo.SequenceEqual(other.actionInfo);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ActionIdentifier);
        }

        public override int GetHashCode()
        {
            return this.actionInfo.Aggregate(17, (hash, info) => unchecked(hash * 31 + (info?.GetHashCode() ?? 0)));
        }
    }
}
