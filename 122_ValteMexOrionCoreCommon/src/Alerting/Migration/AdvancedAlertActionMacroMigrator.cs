/*
 * Rewrites macros in alert action text using replacement rules read through
 * ReadReplacementDictionary with the advanced-macro file name pattern. By default the rules come
 * from the install path's Schemas\MacroMigration folder. The rules live in a static dictionary
 * shared by all instances and are read on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.Alerting.Migration
{
	public class AdvancedAlertActionMacroMigrator : MacroMigratorBase
    {
		protected const string MacroRulesFilesNamePattern = "*.MacroMigrationAdvanced.xml";
		public AdvancedAlertActionMacroMigrator(string schemasPath) : base(schemasPath) { }

		public AdvancedAlertActionMacroMigrator() : base(Path.Combine(OrionConfiguration.InstallPath, "Schemas\\MacroMigration\\")) { }


		/// <summary>
		/// Static, so the first instance to load rules fixes them for every instance, whatever
		/// schemasPath the others were given. While it stays empty, each access reads the rules
		/// again.
		/// </summary>
		static Dictionary<string, Tuple<string, bool>> replacements = new Dictionary<string, Tuple<string, bool>>();
		private Dictionary<string, Tuple<string, bool>> ReplacementDictionary
		{
			get
			{
				if (!replacements.Any())
				{
					replacements = ReadReplacementDictionary(MacroRulesFilesNamePattern);
				}
				return replacements;
			}
		}

	    /// <summary>
	    /// Modifies the action in place, passing each of its six text fields through the same rule
	    /// set.
	    /// </summary>
	    public void Migrate(AlertAction alertAction, string objectTypeContext)
	    {
			alertAction.Title = ReplaceMacro(alertAction.Title, objectTypeContext, ReplacementDictionary);
			alertAction.Target = ReplaceMacro(alertAction.Target, objectTypeContext, ReplacementDictionary);
			alertAction.Parameter1 = ReplaceMacro(alertAction.Parameter1, objectTypeContext, ReplacementDictionary);
			alertAction.Parameter2 = ReplaceMacro(alertAction.Parameter2, objectTypeContext, ReplacementDictionary);
			alertAction.Parameter3 = ReplaceMacro(alertAction.Parameter3, objectTypeContext, ReplacementDictionary);
			alertAction.Parameter4 = ReplaceMacro(alertAction.Parameter4, objectTypeContext, ReplacementDictionary);
	    }

		public string ReplaceMacro(string text, string objectTypeContext)
		{
			return ReplaceMacro(text, objectTypeContext, ReplacementDictionary);
		}
	}
}
