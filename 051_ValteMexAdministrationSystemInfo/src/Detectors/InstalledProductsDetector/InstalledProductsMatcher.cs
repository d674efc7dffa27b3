/*
 * Renames module names to catalog ids through a fixed, case-insensitive lookup table. It returns
 * new module objects whose other fields are copied unchanged, and names not in the table pass
 * through as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class InstalledProductsMatcher : IInstalledProductsMatcher
	{
		public IEnumerable<OrionModule> MatchProducts(IEnumerable<OrionModule> modules)
		{
			// Every input produces a new OrionModule, so the callers' objects are never modified.
			// The Select runs lazily, each time the result is enumerated.
			return modules.Select(x => new OrionModule
			{
				DisplayName = x.DisplayName,
				ModuleName = MapModuleName(x.ModuleName),
				Stage = x.Stage,
				StageNumber = x.StageNumber,
				Version = x.Version
			});
		}

		private string MapModuleName(string moduleName)
		{
			// Matching ignores case, so "Orion" and "ORION" both become "CORE", while an unlisted
			// name such as "xyz" is returned unchanged. A null name makes TryGetValue throw
			// ArgumentNullException.
			if (!moduleNameMap.TryGetValue(moduleName, out string mappedName))
			{
				return moduleName;
			}

			return mappedName;
		}

		/// <summary>
		/// Keys must match the whole name apart from case, including inner spaces and punctuation.
		/// More than one key may map to the same id, as "dpa" and "dpao (im)" both do.
		/// </summary>
		private readonly IReadOnlyDictionary<string, string> moduleNameMap = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
		{
			{
				"bootstrapper",
				"BST"
			},
			{
				"storage",
				"STM"
			},
			{
				"alert central",
				"AC"
			},
			{
				"apm",
				"SAM"
			},
			{
				"telnelor",
				"TELNELOR"
			},
			{
				"dpa",
				"DPAIM"
			},
			{
				"dpao (im)",
				"DPAIM"
			},
			{
				"eoc",
				"EOC"
			},
			{
				"foe",
				"FOE"
			},
			{
				"fsm",
				"FSM"
			},
			{
				"ipam",
				"IPAM"
			},
			{
				"lem",
				"LEM"
			},
			{
				"ma",
				"MA"
			},
			{
				"ncm",
				"NCM"
			},
			{
				"npm",
				"NPM"
			},
			{
				"nta",
				"NTA"
			},
			{
				"ntm",
				"NTM"
			},
			{
				"pm",
				"PM"
			},
			{
				"scm",
				"SCM"
			},
			{
				"serv-u",
				"SERVU"
			},
			{
				"seum",
				"WPM"
			},
			{
				"srm",
				"SRM"
			},
			{
				"toolset",
				"TOOLSETWEB"
			},
			{
				"toolset desktop",
				"TOOLSET"
			},
			{
				"udt",
				"UDT"
			},
			{
				"uim",
				"UIM"
			},
			{
				"vim",
				"VIM"
			},
			{
				"vman",
				"VMAN"
			},
			{
				"voip",
				"VNQM"
			},
			{
				"whd",
				"WHD"
			},
			{
				"orion",
				"CORE"
			},
			{
				"highavailability",
				"HA"
			}
		};
	}
}
