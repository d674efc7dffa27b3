/*
 * Serializable base exception for reporting errors, derived from LocalizedExceptionBase. Each
 * constructor passes its arguments straight to the base class, including a Func<string> message
 * factory whose use is left to that class.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Internationalization.Exceptions;

namespace ValteMex.Orion.Core.Reporting.Exceptions;

[Serializable]
public class ReportingException : LocalizedExceptionBase
{
	public ReportingException()
	{
	}

	public ReportingException(string message)
		: base(message)
	{
	}

	public ReportingException(string message, Exception inner)
		: base(message, inner)
	{
	}

	public ReportingException(Func<string> messageFn)
		: base(messageFn)
	{
	}

	public ReportingException(Func<string> messageFn, Exception ex)
		: base(messageFn, ex)
	{
	}

	protected ReportingException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
