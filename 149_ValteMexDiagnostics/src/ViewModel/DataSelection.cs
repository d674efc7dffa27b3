/*
 * Persists which diagnostics tasks the user had selected, as an XML file in the product's
 * selection-state folder. SaveState writes one element per selected task, identified by its
 * description and category tag; LoadState later deselects every task that has no matching element,
 * and ResetState deletes the file. No file, an unreadable file or a file without a root leaves the
 * tasks unchanged. Every failure is caught and logged, so none of these methods throws to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using ValteMex.Diagnostics.Extensions;
using ValteMex.Pluggability.IoC;
using Microsoft.Extensions.Logging;

namespace ValteMex.Diagnostics.ViewModel
{
    class DataSelection
    {
        private const string DataSelectionConfigFile = @"DiagnosticsSelectionState.xml";

        private const string TaskElementName = "task";
        private const string CategoryAttributeName = "category";
        private const string DescriptionAttributeName = "description";

        /// <summary>
        /// Resolved once when the type is first used, from the product settings folder.
        /// </summary>
        private static readonly string ConfigFilePath = Path.Combine(ExtensionManager.GetProductSettings().DiagnosticsSelectionStateFolder, DataSelectionConfigFile);
        private static readonly ILogger Log = Installer.GetLogger<DataSelection>();

        public static void ResetState()
        {
            try
            {
               Log.LogInformation("Reset diagnostics data selection state (removing '" + ConfigFilePath + "' file).");
               // File.Delete would not throw for a missing file either; the check just skips the
               // call.
               if (File.Exists(ConfigFilePath))
                  File.Delete(ConfigFilePath);
            }
            catch (Exception ex)
            {
                Log.LogError($"Error while deleting  diagnostics data selection config file '{ConfigFilePath}'. Error: {ex}");
            }
        }

        public static void SaveState(IEnumerable<TaskViewModel> tasks)
        {
            try
            {
                Log.LogInformation("Saving diagnostics data selection state to '" + ConfigFilePath + "' file.");
                // With null the existing file is left untouched; an empty task list instead writes
                // a file with no task elements.
                if (tasks == null)
                    return;

                var selectedTasks = tasks.Where(t => t.ShouldExecute);
                var configuration = new XElement("configuration");
                foreach (var task in selectedTasks)
                    configuration.Add(new XElement(TaskElementName, new XAttribute(DescriptionAttributeName, task.Description), new XAttribute(CategoryAttributeName, task.CategoryTag)));

                var document = new XDocument(configuration);
                document.Save(ConfigFilePath);
            }
            catch (Exception ex)
            {
                Log.LogError($"Error while saving  diagnostics data selection state to '{ConfigFilePath}' file. Error: {ex}");
            }
        }

        public static void LoadState(IEnumerable<TaskViewModel> tasks)
        {
            try
            {
                Log.LogInformation("Loading diagnostics data selection state from '" + ConfigFilePath + "' file.");
                var document = GetConfigurationDocument();

                if (document == null || document.Root == null || tasks == null)
                    return;

                // Elements are materialized once so each task's lookup does not re-enumerate the
                // document.
                var taskElements = document.Root.Elements(TaskElementName).ToArray();
                // Loading only ever clears ShouldExecute, never sets it; a file with no task
                // elements deselects every task.
                foreach (var task in tasks)
                {
                    var selected = taskElements.FirstOrDefault(t => IsTaskSelected(t, task));
                    if (selected == null)
                        task.ShouldExecute = false;
                }
            }
            catch (Exception ex)
            {
                Log.LogError($"Error while loading  diagnostics data selection state from '{ConfigFilePath}' file. Error: {ex}");
            }
        }

        private static XDocument GetConfigurationDocument()
        {
            try
            {
                if (!File.Exists(ConfigFilePath))
                {
                    Log.LogInformation("Diagnostics data selection config file '" + ConfigFilePath + "' does not exist. Default state (selected all) will be applied");
                    return null;
                }
                // A malformed file makes XDocument.Load throw, which is logged and treated as no
                // file.
                return XDocument.Load(ConfigFilePath);
            }
            catch (Exception ex)
            {
                Log.LogError($"Error while loading '{ConfigFilePath}' file. Error: {ex}");
                return null;
            }
        }

        private static bool IsTaskSelected(XElement taskElement, TaskViewModel taskViewModel)
        {
          var descriptionAttribute = taskElement.Attribute(DescriptionAttributeName);
            var categoryAttribute = taskElement.Attribute(CategoryAttributeName);

            // Both attributes must exist and both values must match exactly, including case; an
            // element lacking either attribute never matches any task.
            return descriptionAttribute != null && categoryAttribute != null &&
                   taskViewModel.Description == descriptionAttribute.Value && taskViewModel.CategoryTag == categoryAttribute.Value;
        }
    }
}
