/*
 * Loads a diagnostics file as an XDocument with its base URI and line info kept, and offers no
 * plugin keys of its own.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diagnostics.Extensions
{
	internal class DefaultFileLoader : IDiagnosticsFileLoader
	{
		#region IDiagnosticsFileLoader Members

		public IEnumerable<string> PluginKeys
		{
			// Asking for keys throws, so this loader can only serve where no key lookup takes
			// place.
			get { throw new Exception("DefaultFileLoader should never get asked for its plugin keys."); }
		}
		public XDocument Load(string diagnosticsFile)
		{
			// SetLineInfo is what gives the IXmlLineInfo casts in TaskFactory and TaskGroup real
			// line numbers.
			return XDocument.Load(diagnosticsFile, LoadOptions.SetBaseUri | LoadOptions.SetLineInfo);
		}
		#endregion
	}
}
