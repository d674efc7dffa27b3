/*
 * Wraps plugin settings as a JSON string, compared by ordinal string equality so two wrappers with
 * identical text are equal and hash alike.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [Serializable]
    [DataContract]
    public class ConfigParametersJson
    {
        [DataMember]
        public string ParametersJson { get; set; }

        public override string ToString()
        {
            return StringExtensions.SafeFormat("ConfigParametersJson {{ ParametersJson: '{0}'}}", ParametersJson);
        }

        private bool Equals(ConfigParametersJson other)
        {
            return string.Equals(ParametersJson, other.ParametersJson);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type match is required, so a subclass instance never equals a base instance
            // even with the same JSON.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            // The cast makes this call bind to the private typed overload rather than recursing
            // into this method.
            return Equals((ConfigParametersJson) obj);
        }

        public override int GetHashCode()
        {
            // A null string hashes to 0, matching Equals treating two nulls as equal.
            return ParametersJson?.GetHashCode() ?? 0;
        }
    }
}
