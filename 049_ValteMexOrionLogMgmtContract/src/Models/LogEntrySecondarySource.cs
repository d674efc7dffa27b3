/*
 * Secondary source with an id, identity and label. Its equality and hash code rest only on
 * Identity, so a hash set holds one instance of this class per identity.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class LogEntrySecondarySource: ILogEntrySecondarySource, IEquatable<ILogEntrySecondarySource>
    {
        public int LogEntrySecondarySourceID { get; set; }

        public string Identity { get; set; }

        public string Label { get; set; }

        public bool Equals(ILogEntrySecondarySource logEntrySecondarySource)
        {
            if (logEntrySecondarySource == null)
            {
                return false;
            }

            // Requires the exact same runtime type, so a different implementation with the same
            // Identity is not equal.
            if (GetType() != logEntrySecondarySource.GetType())
            {
                return false;
            }

            if (ReferenceEquals(this, logEntrySecondarySource))
            {
                return true;
            }

            return string.Equals(Identity, logEntrySecondarySource.Identity);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not this class becomes null here and so compares unequal.
            var logEntrySecondarySource = obj as LogEntrySecondarySource;

            return Equals(logEntrySecondarySource);
        }

        public override int GetHashCode()
        {
            // ReSharper disable once NonReadonlyMemberInGetHashCode
            return Identity == null ? 0 : Identity.GetHashCode();
        }
    }
}
