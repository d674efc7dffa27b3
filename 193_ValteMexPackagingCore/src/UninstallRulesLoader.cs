using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
	/// <summary>
	/// Loads packages uninstall rules from xml files
	/// </summary>
	internal class UninstallRulesLoader
	{
		private static readonly Log log = new Log();
		private readonly IFileSystem fileSystem;
		private readonly IVariableReplacement variableReplace;

		/// <summary>
		/// Initializes new instance of UninstallRulesLoader
		/// </summary>
		/// <param name="fileSystem">File system used internally</param>
		/// <param name="variableReplace">Instance of variable provider</param>
		public UninstallRulesLoader(IFileSystem fileSystem, IVariableReplacement variableReplace)
		{
			ParameterCheck.IsNotNull(fileSystem, "fileSystem");
			ParameterCheck.IsNotNull(variableReplace, "variableReplace");

			this.fileSystem = fileSystem;
			this.variableReplace = variableReplace;
		}

		/// <summary>
		/// This method loads xml files containing rules for uninstall file handling. 
		/// </summary>
		/// <param name="folderName">Name of the folder with xml files, relative or absolute</param>
		/// <returns>List of loaded <see cref="PackageUninstallRule" /></returns>
		public IEnumerable<PackageUninstallRule> LoadRules(string folderName)
		{
			ParameterCheck.IsNonEmptyString(folderName, "folderName");
			log.DebugFormat("Loading rules from folder {0}", folderName);

			// Starting from an empty sequence means a missing folder or a folder without files
			// yields no rules rather than null.
			var res = Enumerable.Empty<PackageUninstallRule>();

			if (!fileSystem.DirectoryExists(folderName))
			{
				return res;
			}

			// Only the top folder is read, and every file in it is parsed as rule XML; the
			// concatenation is lazy, so files are parsed when the result is enumerated.
			foreach (string fileName in fileSystem.GetFilesInFolder(folderName, false))
			{
				res = res.Concat(ReadFile(fileName));
			}

			return res;
		}

		private IEnumerable<PackageUninstallRule> ReadFile(string fileName)
		{
			var noRules = Enumerable.Empty<PackageUninstallRule>();

			log.DebugFormat("Loading rules from file {0}", fileName);
			using (var fileStream = fileSystem.OpenFileForReading(fileName))
			{
				XElement rootElement = XDocument.Load(fileStream).Root;
				if (rootElement == null)
				{
					return noRules;
				}

				// Select is lazy, so the package elements are parsed after the using block has
				// closed the stream; only the already loaded document is touched at that point.
				return rootElement
					.Elements("package")
					.Select(ParsePackage);
			}
		}

		private PackageUninstallRule ParsePackage(XElement elem)
		{
			// A package without an id or version element throws a NullReferenceException here
			// rather than being skipped.
			string id = elem.Element("id").Value;
			string interval = elem.Element("version").Value;
			var files = elem
				.Elements("filepath")
				.Select(ParseDataPack);

			return new PackageUninstallRule(new PackageID(id), VersionInterval.Parse(interval), files);
		}

		private UninstallFileRule ParseDataPack(XElement elem)
		{
			// The action attribute is required, and its value is matched to UninstallAction
			// ignoring case, so "keep" and "Keep" are the same.
			string uninstallAction = elem.Attribute("action").Value;

			// The path is expanded with variables and URL-decoded before it is stored, so rules
			// hold resolved paths; an unknown variable throws ArgumentException.
			string filepath = variableReplace.Replace(elem.Value);

			UninstallAction action;
			if (!Enum.TryParse(uninstallAction, true, out action))
			{
				throw new ArgumentException("Unknown uninstall action " + uninstallAction);
			}

			log.DebugFormat("Loaded uninstall rule for file {0} with action {1}", filepath, uninstallAction);
			return new UninstallFileRule(filepath, action);
		}
	}
}
