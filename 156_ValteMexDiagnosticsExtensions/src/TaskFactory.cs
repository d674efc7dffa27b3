/*
 * Turns one XML element of a diagnostics file into a task. The element's local name is the task
 * type, the file's extension is passed along with it, and the element is copied into an XmlNode
 * for ExtensionManager.GetTask. The static constructor gets the logger and loads task services
 * before the first task is created. An unknown type gives null with a warning, and
 * IsUnselected="true" switches the task's execution off.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diagnostics.Extensions
{
	internal static class TaskFactory
	{
		private static readonly ILogger log;

		static TaskFactory()
		{
			log = Installer.GetLogger(typeof (TaskFactory));

			ExtensionManager.LoadTaskServices();
		}

		public static Task CreateTask(FileInfo fileInfo, XElement settingsElement)
		{
			if (fileInfo == null) throw new ArgumentNullException("fileInfo");
			if (settingsElement == null) throw new ArgumentNullException("settingsElement");

			string taskType = settingsElement.Name.LocalName;

			log.LogDebug(string.Format("Creating task: {0} from {1} (line {2}).", taskType, fileInfo.FullName, ((IXmlLineInfo)settingsElement).LineNumber));

			XmlNode taskDefinition = ToXmlNode(settingsElement);
			Task task = ExtensionManager.GetTask(fileInfo.Extension, taskType, taskDefinition);
			if (task == null)
			{
				log.LogWarning("Unrecognized Task Type: " + taskType + " for file extension " + fileInfo.Extension);
				return null;
			}

			XAttribute isUnselectedAttribute = settingsElement.Attribute("IsUnselected");
			// Only the exact string "true" counts: "True" or "1" leaves ShouldExecute as GetTask
			// set it.
			if (isUnselectedAttribute != null && isUnselectedAttribute.Value == "true")
			{
				task.ShouldExecute = false;
			}

			return task;
		}

		private static XmlNode ToXmlNode(XElement element)
		{
			using (XmlReader xmlReader = element.CreateReader())
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(xmlReader);
				// The reader yields just this element's subtree, so the first child of the new
				// document is the element itself.
				return xmlDocument.FirstChild;
			}
		}
	}
}
