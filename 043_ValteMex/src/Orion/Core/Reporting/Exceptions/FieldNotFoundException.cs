/*
 * Reporting exception for a field that cannot be found; every constructor passes its arguments on
 * to ReportingException. Only the constructor taking a message function and a field name fills
 * FieldName, and all the others leave it null.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Reporting.Exceptions;

[Serializable]
public class FieldNotFoundException : ReportingException
{
	public string FieldName { get; set; }

	public FieldNotFoundException()
	{
	}

	public FieldNotFoundException(string message)
		: base(message)
	{
	}

	public FieldNotFoundException(string message, Exception inner)
		: base(message, inner)
	{
	}

	public FieldNotFoundException(Func<string> messageFn, string fieldName)
		: base(messageFn)
	{
		FieldName = fieldName;
	}

	public FieldNotFoundException(Func<string> messageFn, Exception ex)
		: base(messageFn, ex)
	{
	}

	protected FieldNotFoundException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
