/*
 * Immutable holder for one error's type, context and message, all set once by the constructor;
 * none of the three values is checked, so any of them may be null.
 */
namespace ValteMex.Data
{
    /// <summary>
    /// Simple attributes for error description.
    /// </summary>
    public class ErrorMessage
    {
        public string ErrorType
        {
            get;
            private set;
        }

        public string Context
        {
            get;
            private set;
        }

        public string Message
        {
            get;
            private set;
        }

        public ErrorMessage(string errorType, string context, string message)
        {
            ErrorType = errorType;
            Context   = context;
            Message   = message;
        }
    }
}
