using System;
using System.Collections.Generic;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Represents a task the diagnostic engine should execute.
	/// </summary>
	public interface ITask
	{
		/// <summary>
		/// Gets a string the diagnostic engine uses to describe this task.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Keyword categories
		/// </summary>
		IList<string> Categories { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the diagnostic engine should execute this operation.
		/// </summary>
		bool ShouldExecute { get; set; }

		/// <summary>
		/// Indicates the task can be run on the OS or SQL Server being examined.
		/// </summary>
		bool EnabledOnThisPlatform { get; set; }

		/// <summary>
		/// Gets a value indicating whether the diagnostics engine should examine whether there are more tasks after
		/// executing this one. If true, no further task will be executed.
		/// </summary>
		bool IsFinal { get; }

		/// <summary>
		/// Gets a value indicating whether this task should be hidden from user interface.
		/// </summary>
		bool IsHidden { get; }

		/// <summary>
		/// Property to indicate that the task does a unique file task, such as <see cref="ZipArchiveTask"/>.
		/// </summary>
		bool IsUniqueFileTask { get; }

		/// <summary>
		/// Run this task, save results to <see cref="IZipArchive"/> provided.
		/// </summary>
		/// <param name="zipArchive">ZIP archive to add the results of this task's execution to.</param>
		/// <param name="dupWatcher">Collection of output file paths that have already been put in the ZIP file, that use updated on every add to it.</param>
		/// <param name="runtimeParams">Tasks can have runtime parameters passed to it, thru these params.</param>
		/// <exception cref="ApplicationException">This method should throw a <see cref="ApplicationException"/> if there is a problem (e.g. file does not exist) in the 
		/// task configuration XML, causing the task not to be executed. The task runner will catch it in a try ... catch ... block, so other tasks are expected to run.</exception>
		void Run(IZipArchive zipArchive, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams);
	}
	/// <summary>
	/// Used by UI to retrieve task information regarding what tasks are available to be run
	/// for a given diagnostics file (file extension).
	/// </summary>
	public interface ITaskMetadata : IProvidesPluginKeys<TaskServiceKey>
	{
		/// <summary>
		/// Builds a task from its XML element; configuration errors surface as exceptions from the
		/// task constructor.
		/// </summary>
		Task CreateTask(System.Xml.XmlNode node);
	}
}
