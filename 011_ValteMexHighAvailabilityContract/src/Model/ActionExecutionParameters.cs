/*
 * Carries no data, so all instances are treated as equal, share hash code 1 and print an empty
 * body; it is marked for both binary and data-contract serialization.
 */
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [System.Serializable]
    [DataContract]
    public class ActionExecutionParameters
    {
        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
            return 1;
        }

        public override string ToString()
        {
            return StringExtensions.SafeFormat("ActionExecutionParameters {{  }}");
        }
    }
}
