/*
 * Translates product catalog ids into Active Diagnostics ids through a fixed table built once in
 * the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class ModuleNameMapper
	{
		public ModuleNameMapper()
		{
			Init();
		}

		public virtual string GetActiveDiagsId(string productCatalogId)
		{
			Require.NotNull(productCatalogId, nameof(productCatalogId));

			string adId;
			productCatalogToActiveDiagsMapping.TryGetValue(productCatalogId, out adId);
			// Keys match case-sensitively: ORION maps to Core, but orion misses and falls back to
			// its upper-case form ORION, and an unlisted id such as xyz becomes XYZ.
			return adId ?? productCatalogId.ToUpperInvariant();
		}

		private void Init()
		{
			productCatalogToActiveDiagsMapping = new [] 
			{ 
				new { pc = "vim", ad = "VIM" },
				new { pc = "dpi", ad = "DPI" },
				new { pc = "npm", ad = "NPM" },
				new { pc = "ncm", ad = "NCM" },
				new { pc = "ORION", ad = "Core" },
				new { pc = "nta", ad = "NetFlow Traffic Analyzer" },
				new { pc = "toolset", ad = "Toolset" }
			}.ToDictionary(i => i.pc, i => i.ad);
		}

		private IDictionary<string, string> productCatalogToActiveDiagsMapping;
	}
}
