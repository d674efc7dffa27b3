/*
 * Carries one telemetry record: type, name, message, success, duration in milliseconds and a flush
 * flag.
 */
using System;

namespace ValteMex.Orion.Installer
{
	public class TelemetryEventArgs : EventArgs
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public string Message { get; set; }
		public bool Succeeded { get; set; }
		public int DurationMs { get; set; }
		public bool Flush { get; set; }
	}
}
