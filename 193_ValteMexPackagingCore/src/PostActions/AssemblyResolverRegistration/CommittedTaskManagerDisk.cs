/*
 * Keeps committed registration tasks in memory and also as one XML file per task in a directory.
 * The constructor reads every *.committedReg file once into a concurrent dictionary keyed by task
 * id. AddTask writes a new file and then adds the task to that dictionary, GetAllCommittedTasks
 * returns a snapshot array, and RemoveAllCommittedTasks clears memory and deletes the files.
 * CommittedTaskStorage is the serialized form and stores the package as its string value, while
 * CommittedTask is the in-memory form holding a PackageID.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;
using Path = ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration.Path;

namespace ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration
{
	/// <summary>
	/// Since each thread has it's own instance of class CommittedTask manager they need to be synchronized to prevent problems.
	/// </summary>
	public class CommittedTaskManagerDisk : ICommittedTaskManager
	{
		private const string FileExtension = "committedReg";
		private static readonly string FileFilter = $"*.{FileExtension}";
		private readonly string _directory;
		private readonly IDictionary<Guid, ICommittedTask> _tasks;

		[XmlType("committedTask")]
		[XmlRoot("committedTask")]
		public class CommittedTaskStorage
		{
			[XmlElement("id")]
			public Guid Id
			{
				get;
				set;
			}

			[XmlElement("packageId")]
			public string Package
			{
				get;
				set;
			}

			[XmlElement("order")]
			public int Order
			{
				get;
				set;
			}

			[XmlElement("path")]
			public List<Path> Paths
			{
				get;
				set;
			}
		}

		private class CommittedTask : ICommittedTask
		{
			public Guid Id
			{
				get;
				set;
			}

			public PackageID Package
			{
				get;
				set;
			}

			public int Order
			{
				get;
				set;
			}

			public IEnumerable<Path> Paths
			{
				get;
				set;
			}
		}

		public static ICommittedTaskManager Create(string directory)
		{
			return new CommittedTaskManagerDisk(directory);
		}

		// Loads data once and saves it into memory
		private static IEnumerable<ICommittedTask> Load(string directory)
		{
			if (!Directory.Exists(directory))
			{
				return Enumerable.Empty<ICommittedTask>();
			}

			XmlCleanSerializer<CommittedTaskStorage> serializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();

			string[] fileNames = Directory.GetFiles(directory, FileFilter);

			List<ICommittedTask> loadedTasks = new List<ICommittedTask>();

			foreach (string fileName in fileNames)
			{
				// A file that fails to parse or deserialize throws out of Load, and so out of
				// construction; files are never skipped.
				XDocument documentToDeserialize = XDocument.Load(fileName);
				CommittedTaskStorage storageVersion = serializer.Deserialize(documentToDeserialize.Root);
				CommittedTask taskToLoad = new CommittedTask
				{
					Id = storageVersion.Id,
					Order = storageVersion.Order,
					Package = new PackageID(storageVersion.Package),
					Paths = storageVersion.Paths ?? Enumerable.Empty<Path>().ToList()
				};
				loadedTasks.Add(taskToLoad);
			}

			return loadedTasks;
		}

		private static void DeleteAllTasks(string directory)
		{
			if (!Directory.Exists(directory))
			{
				return;
			}

			string[] fileNames = Directory.GetFiles(directory, FileFilter);

			foreach (string fileName in fileNames)
			{
				File.Delete(fileName);
			}
		}

		private CommittedTaskManagerDisk(string directory)
		{
			_directory = directory;
			IEnumerable<ICommittedTask> loadedTasks = Load(directory);

			// ToDictionary throws if two files carry the same id.
			_tasks = new ConcurrentDictionary<Guid, ICommittedTask>(loadedTasks.ToDictionary(item => item.Id, item => item));
		}

		public IEnumerable<ICommittedTask> GetAllCommittedTasks()
		{
			return _tasks.Values.ToArray();
		}

		public ICommittedTask AddTask(IPreparedTask task, int order)
		{
			if (!Directory.Exists(_directory))
			{
				Directory.CreateDirectory(_directory);
			}

			CommittedTask createdTask = new CommittedTask
			{
				Id = Guid.NewGuid(),
				Order = order,
				Package = task.Package,
				Paths = task.Paths
			};

			CommittedTaskStorage storageVersion = new CommittedTaskStorage
			{
				Id = createdTask.Id,
				Order = order,
				Package = task.Package.Value,
				Paths = createdTask.Paths.ToList()
			};

			XElement serializedElement = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces().Serialize(storageVersion);
			XDocument taskDocument = new XDocument(serializedElement);

			// The file name joins package value, id and extension with dots, e.g. package "P"
			// gives P.<guid>.committedReg, and the fresh Guid keeps names unique. The file is
			// written before the in-memory add, so a failed write leaves the dictionary unchanged.
			using (XmlTextWriter writer = new XmlTextWriter(System.IO.Path.Combine(_directory, string.Format("{0}.{1}.{2}", storageVersion.Package, storageVersion.Id, FileExtension)), System.Text.Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				taskDocument.Save(writer);
			}
			// success, returning created task
			_tasks.Add(storageVersion.Id, createdTask);
			return createdTask;
		}

		public void RemoveAllCommittedTasks()
		{
			// Files are deleted by pattern, so every *.committedReg in the directory is removed,
			// including files this instance did not load or write.
			_tasks.Clear();
			DeleteAllTasks(_directory);
		}
	}
}
