/*
 * Loads prepared tasks once from the *.regpack files directly in a directory and serves them as a
 * fixed array. A missing directory yields an empty manager. Each file is deserialized into
 * PreparedTaskStorage and converted with GetPreparedTask, and a file that fails to load throws out
 * of Create.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;

namespace ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration
{
	public class PreparedTaskManager : IPreparedTaskManager
	{
		private readonly IEnumerable<IPreparedTask> _tasks;

		public static IPreparedTaskManager Create(string directory)
		{
			if (!Directory.Exists(directory))
			{
				return new PreparedTaskManager(Enumerable.Empty<IPreparedTask>());
			}

			string[] fileNames = Directory.GetFiles(directory, "*.regpack", SearchOption.TopDirectoryOnly);
			// we dont search subdirectories, because each file = prepared task package, that need to be located directly in fhe forlder

			XmlCleanSerializer<PreparedTaskStorage> serializer = XmlCleanSerializer<PreparedTaskStorage>.CreateForOrionNamespaces();

			List<IPreparedTask> loadedTasks = new List<IPreparedTask>();

			foreach (string fileName in fileNames)
			{
				XDocument documentToDeserialize = XDocument.Load(fileName);
				PreparedTaskStorage preparedTaskStorage = serializer.Deserialize(documentToDeserialize.Root);
				IPreparedTask preparedTask = preparedTaskStorage.GetPreparedTask();
				loadedTasks.Add(preparedTask);
			}

			return new PreparedTaskManager(loadedTasks);
		}

		private PreparedTaskManager(IEnumerable<IPreparedTask> tasks)
		{
			// ToArray snapshots the sequence, so later changes to the list that was passed in are
			// not seen.
			_tasks = tasks.ToArray();
		}

		public IEnumerable<IPreparedTask> GetAllPreparedTasks()
		{
			return _tasks;
		}
	}
}
