using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Holds metadata for <see cref="ITask"/>.
	/// </summary>
	/// <typeparam name="TTask">Type of task this metadata class corresponds to. Used for <see cref="IPluginProvider"/>.</typeparam>
	public abstract class TaskMetadata<TTask> : ITaskMetadata where TTask : Task
	{
		private IPluginProvider pluginProvider;

		protected TaskMetadata(IPluginProvider pluginProvider)
		{
			// Used to build task instances through the plugin container, so the TTask constructor
			// receives its dependencies from there.
			this.pluginProvider = pluginProvider;
		}

		/// <summary>
		/// If not null must contain unique keys because IPluginProvider overrides at last exist.
		/// </summary>
		public abstract IEnumerable<TaskServiceKey> PluginKeys { get; }

		/// <summary>
		/// Creates new <see cref="Diags.Extensions.Common.Task"/> object based on taskConfiguration provided.
		/// </summary>
		/// <param name="node">The XmlNode containing configuration for this task executor.</param>
		/// <returns>The created task.</returns>
		/// <exception cref="InvalidOperationException">The task has configuration error, is incorrect and should not be executed. 
		/// This exception is caught by task runner and diagnostics is not terminated.</exception>
		public Task CreateTask(XmlNode node)
		{
			// Keyed by type so the container passes node to the TTask constructor parameter of
			// type XmlNode.
			IDictionary<object, object> parameters = new Dictionary<object, object>
			{
				{typeof (XmlNode),node},
			};

			// Returned typed as the base Task; a TTask constructor that throws makes this call
			// throw.
			return this.pluginProvider.CreateInstance<Task>(typeof(TTask), parameters);
		}
	}
}
