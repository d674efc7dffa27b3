/*
 * Rewrites macros in the text fields of a basic alert action using replacement rules loaded from
 * schema files matching the basic pattern. The rules sit in one static dictionary loaded on first
 * use, shared by every instance whatever its schemas path. Before each migration, the
 * ObjectSubType entry in that dictionary is set for the object type, so the same macro maps to
 * different properties for volumes and for other objects.
 */
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Strings;
using System;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Alerting.Migration
{
    public class BasicAlertActionMacroMigrator : MacroMigratorBase
    {
        public BasicAlertActionMacroMigrator(string schemasPath) : base(schemasPath)
        {
        }

        /// <summary>
        /// Uses the macro migration schemas folder under the install path.
        /// </summary>
        public BasicAlertActionMacroMigrator() : base(System.IO.Path.Combine(OrionConfiguration.InstallPath,
            "Schemas\\MacroMigration\\"))
        {
        }

        private const string ObjectSubTypeVariable = "ObjectSubType";
        private const string VolumeNetObjectName = "Volume";
        protected const string MacroRulesFilesNamePattern = "*.MacroMigrationBasic.xml";

        // Shared by all BasicAlertActionMacroMigrator instances; PatchReplacements updates the
        // ObjectSubType entry before each migration.
        private static readonly System.Collections.Generic.Dictionary<string, System.Tuple<string, bool>> replacements =
            new System.Collections.Generic.Dictionary<string, System.Tuple<string, bool>>(System.StringComparer
                .InvariantCultureIgnoreCase);

        /// <summary>
        /// Loads rules when the dictionary is empty or holds only the ObjectSubType entry. If the
        /// files yield no rules, every access reads the directory again. Whichever instance loads
        /// first decides the rule set for all instances.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Tuple<string, bool>> ReplacementDictionary
        {
            get
            {
                if (!replacements.Any() || replacements.All(r => r.Key == ObjectSubTypeVariable))
                {
                    foreach (var replacementDefinition in ReadReplacementDictionary(MacroRulesFilesNamePattern))
                    {
                        replacements.Add(replacementDefinition.Key, replacementDefinition.Value);
                    }
                }

                return replacements;
            }
        }

        public void Migrate(ValteMex.Orion.Core.Models.Alerting.BasicAlertAction alertAction, string objectType)
        {
            // Must run before the dictionary is read, so the ObjectSubType entry matches this
            // object type for all nine fields below.
            PatchReplacements(objectType);

            alertAction.Title = ReplaceMacro(alertAction.Title, objectType, ReplacementDictionary);
            alertAction.Target = ReplaceMacro(alertAction.Target, objectType, ReplacementDictionary);
            alertAction.FromAddress = ReplaceMacro(alertAction.FromAddress, objectType, ReplacementDictionary);
            alertAction.TriggerMessage = ReplaceMacro(alertAction.TriggerMessage, objectType, ReplacementDictionary);
            alertAction.ResetMessage = ReplaceMacro(alertAction.ResetMessage, objectType, ReplacementDictionary);
            alertAction.Extra1 = ReplaceMacro(alertAction.Extra1, objectType, ReplacementDictionary);
            alertAction.Extra2 = ReplaceMacro(alertAction.Extra2, objectType, ReplacementDictionary);
            alertAction.Extra3 = ReplaceMacro(alertAction.Extra3, objectType, ReplacementDictionary);
            alertAction.Extra4 = ReplaceMacro(alertAction.Extra4, objectType, ReplacementDictionary);
        }

        private void PatchReplacements(string objectType)
        {
            // Removing first lets Add run on every call without a duplicate-key exception.
            replacements.Remove(ObjectSubTypeVariable);
            // A volume takes its subtype from its node, so the macro points at Node.ObjectSubType;
            // all other types use their own ObjectSubType. Neither entry is deprecated.
            if (objectType == VolumeNetObjectName)
            {
                replacements.Add(ObjectSubTypeVariable, new Tuple<string, bool>("N=SwisEntity;M=Node.ObjectSubType",
                    false));
            }
            else
            {
                replacements.Add(ObjectSubTypeVariable,
                    new Tuple<string, bool>("N=SwisEntity;M=ObjectSubType", false));
            }
        }

        /// <summary>
        /// Does not call PatchReplacements, so the ObjectSubType entry is whatever the last Migrate
        /// call set, or absent if Migrate never ran.
        /// </summary>
        public string ReplaceMacro(string text, string objectTypeContext)
        {
            return ReplaceMacro(text, objectTypeContext, ReplacementDictionary);
        }
    }
}
