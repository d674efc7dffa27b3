/*
 * Bundles the services an assembly-resolver registration update works with: the committed and
 * prepared task managers, the installed package state, variable replacement and the executor.
 * CreateDefault builds each one from disk paths and a variable map. It falls back to an empty
 * installed state when the current-state file does not exist. The internal constructor rejects
 * null dependencies and exposes them through get-only properties.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;
using ValteMex.Packaging.Core.State.Artifacts;

namespace ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration
{
	/// <summary>
	/// UpdateAssemblyResolverRegistrationContext instance is recreated (each run, thread safe)
	/// </summary>
	/// <summary>
	/// Immutable
	/// Since each thread has it's own instance of class CommittedTask manager they need to be synchronized
	/// </summary>
	public sealed class UpdateAssemblyResolverRegistrationContext
	{
		public static UpdateAssemblyResolverRegistrationContext CreateDefault(string currentStateFilePath, string committedTasksPath, string preparedTasksPath, IDictionary<string, string> variables, IAssemblyResolverRegistrationExecutor assemblyResolverRegistrationExecutor)
		{
			VariableProvider variableProvider = new VariableProvider(variables);

			// Both managers read their directories right here, so the prepared tasks are fixed
			// from this point on, while committed tasks can still be added through the manager.
			ICommittedTaskManager committedTaskManager = CommittedTaskManagerDisk.Create(committedTasksPath);
			IPreparedTaskManager preparedTaskManager = ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration.PreparedTaskManager.Create(preparedTasksPath);

			XDocument currentStateDocument = null;
			if (File.Exists(currentStateFilePath))
			{
				currentStateDocument = XDocument.Load(currentStateFilePath);
			}

			ArtifactManager artifactManager = new ArtifactManager();
			IInstalledPackageProvider installedPackageProvider = currentStateDocument != null
				? artifactManager.LoadCurrentState(currentStateDocument)
				: artifactManager.EmptyCurrentState();

			return new UpdateAssemblyResolverRegistrationContext(committedTaskManager, preparedTaskManager, installedPackageProvider, variableProvider, assemblyResolverRegistrationExecutor);
		}

		internal UpdateAssemblyResolverRegistrationContext(
			ICommittedTaskManager committedTaskManager,
			IPreparedTaskManager preparedTaskManager,
			IInstalledPackageProvider installedPackageProvider,
			IVariableReplacement variableProvider,
			IAssemblyResolverRegistrationExecutor assemblyResolverRegistrationExecutor)
		{
			ParameterCheck.IsNotNull(committedTaskManager, "committedTaskManager");
			ParameterCheck.IsNotNull(preparedTaskManager, "preparedTaskManager");
			ParameterCheck.IsNotNull(installedPackageProvider, "installedPackageProvider");
			ParameterCheck.IsNotNull(variableProvider, "variableProvider");
			ParameterCheck.IsNotNull(assemblyResolverRegistrationExecutor, "assemblyResolverRegistrationExecutor");

			CommittedTaskManager = committedTaskManager;
			PreparedTaskManager = preparedTaskManager;
			InstalledPackageProvider = installedPackageProvider;
			// The parameter is typed IVariableReplacement but the property is IVariableProvider,
			// so this assignment relies on that parameter type converting to IVariableProvider.
			VariableProvider = variableProvider;
			AssemblyResolverRegistrationExecutor = assemblyResolverRegistrationExecutor;
		}

		/// <summary>
		/// All properties are get-only and set once in the constructor, so a context never swaps a
		/// dependency after creation.
		/// </summary>
		public ICommittedTaskManager CommittedTaskManager
		{
			get;
		}

		public IPreparedTaskManager PreparedTaskManager
		{
			get;
		}

		public IInstalledPackageProvider InstalledPackageProvider
		{
			get;
		}

		public IVariableProvider VariableProvider
		{
			get;
		}

		public IAssemblyResolverRegistrationExecutor AssemblyResolverRegistrationExecutor
		{
			get;
		}
	}
}
