/*
 * Forwards line reads and writes straight to the process console so callers can depend on an
 * interface instead.
 */
using System;

namespace ValteMex.Administration.Utils.System
{
	public class ConsoleWrapper : IConsoleWrapper
	{
		public string ReadLine()
		{
			return Console.ReadLine();
		}

		public void WriteLine(string data)
		{
			Console.WriteLine(data);
		}
	}
}
