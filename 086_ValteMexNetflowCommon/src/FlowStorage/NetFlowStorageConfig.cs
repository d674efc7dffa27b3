/*
 * Persists the encrypted flow storage connection string as DataContract XML. The file is a test
 * override next to the assembly if present, otherwise a file under common application data. Load
 * never throws: a missing or unreadable file yields an empty config, whose
 * TryDecodeConnectionString returns false. Default loads once lazily, and with PublicationOnly,
 * concurrent first reads may each load, but one result wins.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Netflow.Contracts;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.FlowStorage
{
	[DataContract(Name = "NetFlowStorageConfig")]
	public class NetFlowStorageConfig : INetFlowStorageConfig
	{
		/// <summary>
		/// This is the only serialized state, and the static members are not written.
		/// </summary>
		[DataMember(Name = "EncryptedConnectionString")]
		private string encryptedConnectionString;
		private static readonly Log Log = new Log();
		private static readonly Lazy<INetFlowStorageConfig> LazyInstance = new Lazy<INetFlowStorageConfig>(Load, LazyThreadSafetyMode.PublicationOnly);

		private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(NetFlowStorageConfig));

		public static INetFlowStorageConfig Default
		{
			get { return LazyInstance.Value; }
		}

		/// <summary>
		/// Recomputed on every access, so a test file added later takes effect on the next Save or
		/// Load.
		/// </summary>
		public static string ConfigFilePath
		{
			get
			{
				// For testing purposes, if there is 'config.test.xml' next to the assembly, the 'config.test.xml' file is used.
				string testConfigPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "config.test.xml");
				return File.Exists(testConfigPath)
					? testConfigPath
					: Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), // C:\ProgramData\
						@"ValteMex\NTA\FlowStorage\Config.xml"); // relative path to file
			}
		}

		#region INetFlowStorageConfig

		/// <summary>
		/// Changes only the in-memory value, so Save must be called to persist it.
		/// </summary>
		public void SetConnectionString(string connectionString)
		{
			var encryptedCs = new EncryptedConnectionString();
			encryptedCs.Parse(connectionString);

			encryptedConnectionString = encryptedCs.BuildConnectionString(true);
		}

		/// <summary>
		/// Returns false with a null output when nothing is stored or when parsing throws. The
		/// exception is logged, not rethrown.
		/// </summary>
		public bool TryDecodeConnectionString(out string connectionString)
		{
			connectionString = null;
			try
			{
				if (string.IsNullOrEmpty(encryptedConnectionString))
					return false;

				var encryptedCs = new EncryptedConnectionString();
				encryptedCs.Parse(encryptedConnectionString);
				connectionString = encryptedCs.BuildConnectionString(asIsConnectionString: false);
				return true;
			}
			catch (Exception ex)
			{
				Log.Error("Could not decode encrypted connection string.", ex);
				return false;
			}
		}

		#endregion

		public void Save(string fileName)
		{
			// CreateDirectory does nothing if the folder already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(fileName)); // make sure dir exists

			// XmlWriter.Create overwrites any existing file at that path.
			using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
			{
				Serializer.WriteObject(writer, this);
			}
		}

		public void Save()
		{
			Save(ConfigFilePath);
		}

		public static NetFlowStorageConfig Load(string fileName)
		{
			try
			{
				if (File.Exists(fileName))
				{
					// FileShare.ReadWrite allows reading while another process holds the file open
					// for writing.
					using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						return ((NetFlowStorageConfig)Serializer.ReadObject(stream));
					}
				}
			}
			catch (Exception error)
			{
				Log.Error($"Could not load connection string from local config file '{fileName}'.", error);
			}

			// Reached when the file is absent or reading fails, and it yields an instance with no
			// stored string.
			return new NetFlowStorageConfig(); // return default
		}

		public static NetFlowStorageConfig Load()
		{
			return Load(ConfigFilePath);
		}
	}
}
