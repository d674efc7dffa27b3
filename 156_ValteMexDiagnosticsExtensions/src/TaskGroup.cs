/*
 * Builds the list of tasks defined in one diagnostics file. The constructor records the path,
 * flags files ending in .final.diagnostics and loads at once. The file is read through
 * ExtensionManager.LoadFile, each child of the root goes to TaskFactory, and each task it returns
 * gets categories, its execution flag, source file, line, directory and final flag before being
 * added. A bad task element is logged and skipped; a failure reading the file is logged and leaves
 * the group empty or partly filled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using Microsoft.Extensions.Logging;

using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diagnostics.Extensions
{
	internal class TaskGroup : ITaskGroup
	{
		private readonly bool _isFinalGroup;

		private readonly List<ITask> _tasks = new List<ITask>();

		private static readonly ILogger log = Installer.GetLogger<TaskGroup>();

		public TaskGroup(FileInfo fileInfo)
		{
			this.DiagnosticFilePath = fileInfo.FullName;

			// the .final.diagnostics file is a unique case where we need to load the data AFTER the other tasks complete
			// so we can capture the logs and other files created by the other tasks
			_isFinalGroup = fileInfo.FullName.EndsWith(".final.diagnostics", true, CultureInfo.InvariantCulture);

			Load(fileInfo);
		}

		public string Description { get; private set; }

		public string DiagnosticFilePath { get; private set; }

		public List<ITask> Tasks
		{
			get { return _tasks; }
		}

		private void Load(FileInfo fileInfo)
		{
			log.LogDebug("Loading tasks from " + fileInfo.FullName + "...");
			_tasks.Clear();
			try
			{
				XDocument document = ExtensionManager.LoadFile(fileInfo.FullName);
				XAttribute descriptionAttribute = document.Root.Attribute("Description");
				// Without a Description attribute only the last extension is dropped, so
				// "a.final.diagnostics" gives the group name "a.final".
				Description = (descriptionAttribute == null)
					? Path.GetFileNameWithoutExtension(fileInfo.Name)
					: descriptionAttribute.Value;

				foreach (XElement element in document.Root.Elements())
				{
					try
					{
						CreateTask(fileInfo, element);
					}
					catch (Exception ex)
					{
						string message = "Failed to create a task instance. The task will be skipped.\r\n "
										 + string.Format(
											 "File: {0}\r\n Task definition:\r\n{1}\r\n Error:\r\n{2}", fileInfo.FullName,
											 element, ex.Message);
						log.LogWarning(message);
					}
				}
				log.LogDebug(string.Format("Loaded {0} tasks from {1}.", _tasks.Count, fileInfo.FullName));
			}
			catch (Exception ex)
			{
				log.LogError(string.Format("Loading tasks from {0} failed! Error: {1}", fileInfo.FullName, ex));
			}

			// Reached after a failed load too, so Description is never null afterwards.
			if (Description == null)
			{
				Description = string.Empty;
			}
		}

		private void CreateTask(FileInfo fileInfo, XElement node)
		{
			var task = TaskFactory.CreateTask(fileInfo, node);
			if (task == null) { return; }

			AddCategories(node, task);
			// This runs after TaskFactory, so a parsable ShouldExecute attribute overrides
			// IsUnselected.
			SetShouldExecute(node, task);

			task.DiagnosticsFileInfo = fileInfo;
			task.LineNumber = ((IXmlLineInfo) node).LineNumber;
			task.RootDirectory = fileInfo.Directory;
			task.IsFinal = _isFinalGroup;

			_tasks.Add(task);
		}

		private static void SetShouldExecute(XElement node, Task task)
		{
			XAttribute shouldExecute = node.Attribute("ShouldExecute");
			if (shouldExecute == null) { return; }

			bool val;
			// Values bool.TryParse rejects, such as "yes", leave the flag unchanged.
			if (bool.TryParse(shouldExecute.Value, out val))
			{
				task.ShouldExecute = val;
			}
		}

		private static void AddCategories(XElement node, Task task)
		{
			XAttribute categoryString = node.Attribute("Categories");
			if (categoryString == null) { return; }

			// Parts are neither trimmed nor filtered: "A, B" adds "A" and " B", and "A,,B" adds an
			// empty string between them.
			foreach (string category in categoryString.Value.Split(','))
			{
				task.Categories.Add(category);
			}
		}
	}
}
