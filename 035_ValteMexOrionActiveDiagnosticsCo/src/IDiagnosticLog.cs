/*
 * Contract for writing debug messages, either plain or built from a format string.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Contract
{
	public interface IDiagnosticLog
	{
		void Debug(object message);
		void DebugFormat(string format, params Object[] args);
	}
}
