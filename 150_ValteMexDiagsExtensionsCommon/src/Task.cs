using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Represents a generic diagnostic task. Each diagnostic task is supposed to be able to run in 
	/// paraller with any other task. If given task is still running, it is possible to refuse next launch
	/// of it thanks to <see cref="Task.ShouldExecute"/> property.
	/// </summary>
	public abstract class Task : ITask, IInstanceService
	{
		private static readonly ILogger log = Installer.GetLogger<Task>();

		/// <summary>
		/// A collection where added directories are stored. Per <see cref="HashSet{T}"/> properties
		/// it is guaranteed, that there is only one reference to given directory per unique string passed.
		/// </summary>
		private readonly HashSet<string> directories = new HashSet<string>();

		private DirectoryInfo rootDirectory;

		/// <summary>
		/// Description is a required attribute, so a node without it throws ArgumentException
		/// before any derived constructor body runs.
		/// </summary>
		protected Task(XmlNode node)
			: this(GetAttribute(node, "Description", false))
		{
		}

		protected Task(string description)
		{
			Description = description;
			// New tasks run by default and count as supported until a derived task or the engine
			// says otherwise.
			this.ShouldExecute = true;
			this.EnabledOnThisPlatform = true;
			this.Categories = new List<string>();
		}

		/// <summary>
		/// When implemented, gets a string the diagnostic engine uses to describe this task.
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// Gets or sets FileInfo instance of diagnostics file that task description was read from.
		/// <para>
		/// Used by diagnostics file tasks, usually to provide diagnostics help about the line number in
		/// diagnostics file that caused current error.
		/// </para>
		/// </summary>
		public FileInfo DiagnosticsFileInfo { get; set; }

		/// <summary>
		/// Gets or sets the line number in diagnostics file that task description was read from.
		/// <para>
		/// Used by diagnostics file tasks, usually to provide diagnostics help about the line number in
		/// diagnostics file that caused error.
		/// </para>
		/// </summary>
		public int LineNumber { get; set; }

		/// <summary>
		/// Gets and sets DirectoryInfo of root directory for this run of diagnostics.
		/// </summary>
		public DirectoryInfo RootDirectory
		{
			get { return this.rootDirectory; }
			set { this.rootDirectory = value; }
		}

		/// <summary>
		/// When implemented, gets or sets a value indicating whether the diagnostic engine should execute this task.
		/// </summary>
		public bool ShouldExecute { get; set; }

		/// <summary>
		/// <see langword="true"/> if the task can be run on the OS or SQL Server being examined,
		/// <see langword="false"/> otherwise.
		/// </summary>
		public bool EnabledOnThisPlatform { get; set; }

		/// <summary>
		/// When implemented, gets a value indicating whether the diagnostics engine should examine whether there are more tasks after
		/// executing this one. If true, no further task will be executed (e.g. to prevent zip task from running in parallel with file copy task).
		/// </summary>
		public bool IsFinal { get; set; }

		/// <summary>
		/// When implemented, gets a value indicating whether this task should be hidden from user interface.
		/// </summary>
		public bool IsHidden { get; protected set; }

		/// <summary>
		/// Base tasks report false; UniqueFileTask overrides it to keep such tasks from running in
		/// parallel.
		/// </summary>
		public virtual bool IsUniqueFileTask
		{
			get { return false; }
		}

		/// <summary>
		/// Keyword categories
		/// </summary>
		public IList<string> Categories { get; private set; }

		/// <summary>
		/// Run this task, save results to <see cref="IZipArchive"/> provided.
		/// </summary>
		/// <param name="zipArchive">ZIP archive to add the results of this task's execution to.</param>
		/// <param name="dupWatcher">Collection of output file paths that have already been put in the ZIP file, that use updated on every add to it.</param>
		/// <param name="runtimeParams">Tasks can have runtime parameters passed to it, thru these params.</param>
		/// <exception cref="ApplicationException">This method should throw a <see cref="ApplicationException"/> if there is a problem (e.g. file does not exist) in the 
		/// task configuration XML, causing the task not to be executed. The task runner will catch it in a try ... catch ... block, so other tasks are expected to run.</exception>
		public abstract void Run(IZipArchive zipArchive, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams);

		/// <summary>
		/// Creates a shallow copy of <see cref="ITask"/>, i.e. only bits persistent thru the whole run (e.g. <see cref="Description"/>, or <see cref="DiagnosticsFileInfo"/>) are copied, not those that are set at diagnostics execution time.
		/// </summary>
		/// <returns>A <see cref="Task"/> object that is a copy of this one.</returns>
		public Task Clone()
		{
			//This will create a shallow copy
			return (Task)this.MemberwiseClone();
		}

		/// <summary>
		/// Gets string value of exact sName attribute from configuration.
		/// </summary>
		/// <param name="configuration">XML object that is expected (but not required) to have sName attribute, from which the value will be taken.</param>
		/// <param name="attributeName">The name of the XML attribute to get value from.</param>
		/// <param name="optional">It true, empty string is returned when there is no such attribute, otherwise <see cref="System.ArgumentException"/> is thrown.</param>
		/// <returns>Value of the XML attribute queried.</returns>
		/// <exception cref="System.ArgumentException">Requested attribute is not define in <paramref name="configuration"/>.</exception>
		public static string GetAttribute(XmlNode configuration, string attributeName, bool optional = false)
		{
			// configuration must not be null; a null node throws NullReferenceException here.
			// Names match the attribute exactly, with case.
			XmlAttribute xmlAttribute = configuration.Attributes[attributeName];

			if (xmlAttribute == null)
			{
				if (!optional)
				{
					throw new ArgumentException("Missing required XML attribute.", attributeName);
				}
				// An absent optional attribute gives an empty string; a present but empty one also
				// gives an empty string, so the two look the same.
				return "";
			}
			return xmlAttribute.Value;
		}

		/// <summary>
		/// Gets boolean value of exact boolean attribute from configuration.
		/// </summary>
		/// <param name="configuration">XML object that is expected (but not required) to have sName attribute, from which the value will be taken.</param>
		/// <param name="attributeName">The name of the XML attribute to get value from.</param>
		/// <param name="optional">It true, empty string is returned when there is no such attribute, otherwise <see cref="System.ArgumentException"/> is thrown.</param>
		/// <param name="defaultValue">The default value to be used when requested attribute is optional, but not specified.</param>
		/// <returns>Value of the XML attribute queried.</returns>
		/// <exception cref="System.ArgumentException">Requested attribute is not define in <paramref name="configuration"/>.</exception>
		protected bool GetAttributeAsBool(XmlNode configuration, string attributeName, bool optional, bool defaultValue = false)
		{
			string result = GetAttribute(configuration, attributeName, optional);
			// An empty value is treated as absent, so Attr="" yields defaultValue and not false.
			if (string.IsNullOrEmpty(result))
			{
				return defaultValue;
			}
			result = result.ToLowerInvariant();
			// Any other text, such as "on" or "2", reads as false without error.
			return (result == "true" || result == "t" || result == "yes" || result == "y" || result == "1");
		}

		/// <summary>
		/// Deletes arbitrary file at (absolute) filePath.
		/// </summary>
		/// <param name="filePath">The file to be deleted. As per requirement of <see cref="File.Delete(string)"/>.</param>
		/// <param name="log">The logger used to log exceptions, etc.</param>
		/// <returns><see langword="true"/> if the file delete succeeded; <see langword="false"/> otherwise.</returns>
		protected bool DeleteFile(string filePath, ILogger log)
		{
			bool ret;
			try
			{
				// File.Delete does not throw when the file is already gone, so this returns true
				// in that case.
				File.Delete(filePath);
				ret = true;
			}
			catch (Exception exc)
			{
				// Every failure is logged and turned into false; callers must check the result.
				log.LogWarning(String.Format("Failed to delete file {0}. Error: {1}", filePath, exc));
				ret = false;
			}
			return ret;
		}
	}
}
