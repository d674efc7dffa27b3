/*
 * Signals that input JSON could not be turned into an object; the parameterless and
 * inner-exception-only constructors fall back to a fixed default message.
 */
namespace ValteMex.Administration.Parser.Exceptions;

using System;
using System.Runtime.Serialization;

[Serializable]
public class ParserException : Exception
{
    private const string DefaultMessage = "Parser was not able to process given json.";

    public ParserException()
        : this(DefaultMessage) { }

    public ParserException(Exception innerException)
        : this(DefaultMessage, innerException) { }

    public ParserException(string message, Exception innerException)
        : base(message, innerException) { }

    public ParserException(string message)
        : base(message) { }

    /// <summary>
    /// Lets the Serializable exception be rebuilt from SerializationInfo.
    /// </summary>
    protected ParserException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
