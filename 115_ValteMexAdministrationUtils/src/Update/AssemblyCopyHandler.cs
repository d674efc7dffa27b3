/*
 * Copies an assembly together with the dependencies found beside it into a destination directory,
 * keeping relative sub-paths. Copy first indexes all .dll and .exe files under the assembly's
 * directory by file name, then AddReferences walks the reference graph from the start assembly,
 * keeping only references that resolve to an indexed file. AddConfigFiles then adds the .config
 * file of each collected .exe, and CopyToDestination writes everything out, overwriting existing
 * files. References with no indexed file are left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SystemInterface.IO;
using SystemInterface.Reflection;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.Update
{
	public class AssemblyCopyHandler : IAssemblyCopyHandler
	{
		private readonly IFileInfoFactory fileInfoFactory;
		private readonly IDirectory directory;
		private readonly IAssemblyFactory assemblyFactory;
		private readonly ILogger logger;

		public AssemblyCopyHandler(IFileInfoFactory fileInfoFactory, IDirectory directory,
			IAssemblyFactory assemblyFactory, ILoggerFactory loggerFactory)
		{
			Require.NotNull(fileInfoFactory, "fileInfoFactory");
			Require.NotNull(directory, "directory");
			Require.NotNull(assemblyFactory, "assemblyFactory");
			Require.NotNull(loggerFactory, "loggerFactory");

			this.fileInfoFactory = fileInfoFactory;
			this.directory = directory;
			this.assemblyFactory = assemblyFactory;

			logger = loggerFactory.Create(this);
		}

		public void Copy(string assemblyFilePath, string destinationDirectory)
		{
			logger.Debug("Creating shadow copy of assembly " + assemblyFilePath + " to " + destinationDirectory +
				" directory");

			IFileInfo assemblyFile = fileInfoFactory.Create(assemblyFilePath);
			IDictionary<string, string> assembliesPaths = GetAllAssemblyFiles(assemblyFile.Directory);

			// Case-insensitive, so one path reached with different casing is copied once.
			var filesToCopy = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

			AddReferences(assemblyFilePath, assembliesPaths, filesToCopy);
			AddConfigFiles(filesToCopy);
			CopyToDestination(filesToCopy, assemblyFile.DirectoryName, destinationDirectory);

			logger.Debug("Shadow copy created");
		}

		private void CopyToDestination(IEnumerable<string> filesToCopy, string sourceDirectory,
			string destinationDirectory)
		{
			if (!directory.Exists(destinationDirectory))
			{
				directory.CreateDirectory(destinationDirectory);
			}

			foreach (string file in filesToCopy)
			{
				string relativeFilePath = GetPathRelativeToDirectory(file, sourceDirectory);
				string fileCopyDestination = Path.Combine(destinationDirectory, relativeFilePath);

				// Created per file because a relative path may lie in a sub-folder not yet present
				// in the destination.
				directory.CreateDirectory(Path.GetDirectoryName(fileCopyDestination));
				fileInfoFactory.Create(file).CopyTo(fileCopyDestination, true);
			}
		}

		private string GetPathRelativeToDirectory(string filePath, string directoryPath)
		{
			// Assumes filePath starts with directoryPath; for C:\App and C:\App\sub\a.dll the
			// substring is \sub\a.dll and the trim gives sub\a.dll.
			return filePath.Substring(directoryPath.Length).TrimStart('\\');
		}

		private void AddConfigFiles(HashSet<string> assemblyPaths)
		{
			// Only .exe entries get a config lookup, made by appending .config to the full path,
			// so a.exe gives a.exe.config.
			IEnumerable<string> configFiles = assemblyPaths.Where(
				x => string.Equals(Path.GetExtension(x), ".exe", StringComparison.InvariantCultureIgnoreCase))
				.Select(x => new { x, configFile = fileInfoFactory.Create(x + ".config") })
				.Where(f => f.configFile.Exists)
				.Select(f => f.configFile.FullName);

			// The query is materialised before UnionWith because it enumerates the same set being
			// changed.
			assemblyPaths.UnionWith(configFiles.ToList());
		}

		private void AddReferences(string assemblyFilePath, IDictionary<string, string> assembliesPathsByName,
			HashSet<string> references)
		{
			// Add returns false for a path already collected, which ends the recursion for shared
			// or circular references.
			if (!references.Add(assemblyFilePath))
			{
				return;
			}

			// The assembly is loaded from its file only to read its reference list; a load failure
			// propagates out of Copy.
			IAssembly loadedAssembly = assemblyFactory.LoadFile(assemblyFilePath);
			IEnumerable<IAssemblyName> referencedAssemblies = loadedAssembly.GetReferencedAssemblies();

			foreach (IAssemblyName assemblyName in referencedAssemblies)
			{
				string referenceFilePath;

				// Lookup is by simple name only, so the version and culture of the reference are
				// not compared.
				if (assembliesPathsByName.TryGetValue(assemblyName.Name, out referenceFilePath))
				{
					AddReferences(referenceFilePath, assembliesPathsByName, references);
				}
			}
		}

		private static IDictionary<string, string> GetAllAssemblyFiles(IDirectoryInfo directory)
		{
			// When several files share a name, such as a.dll in two folders or a.dll beside a.exe,
			// the first one returned by GetFiles wins.
			return
				directory.GetFiles("*.*", SearchOption.AllDirectories)
					.Where(
						x =>
							string.Equals(x.Extension, ".dll", StringComparison.InvariantCultureIgnoreCase) ||
							string.Equals(x.Extension, ".exe", StringComparison.InvariantCultureIgnoreCase))
					.GroupBy(x => Path.GetFileNameWithoutExtension(x.Name),
						StringComparer.InvariantCultureIgnoreCase)
					.ToDictionary(x => x.Key, x => x.First().FullName, StringComparer.InvariantCultureIgnoreCase);
		}
	}
}
