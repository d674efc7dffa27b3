/*
 * Persists the log database connection string as a JSON file and reads it back. The same type is
 * both the storage service and the serialized shape. Only EncryptedConnectionString is a data
 * member, and it holds the stored form built by
 * EncryptedConnectionString.BuildConnectionString(true). The ConnectionString property converts
 * between that stored form and a usable string, adding application name and workstation on read
 * only. The file path comes from a delegate, which by default points beside the assembly or under
 * the common application data folder.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Json;
	using System.Text;
	using System.Xml;
	using Orion.Common;
	using ValteMex.Logging;

	[DataContract]
	public class LogConnectionStringStorage : IConnectionStringStorage
	{
		private static readonly Log Log = new Log();
		private readonly Func<string> getConfigFile;

		/// <summary>
		/// The delegate is invoked on every read and write, so the default path is resolved again
		/// each time.
		/// </summary>
		public LogConnectionStringStorage() : this(GetDefaultConfigPath)
		{
		}

		public LogConnectionStringStorage(Func<string> getConfigFile)
		{
			this.getConfigFile = getConfigFile ?? throw new ArgumentNullException(nameof(getConfigFile));
		}

		[DataMember(Name = "EncryptedConnectionString")]
		public string EncryptedConnectionString { get; private set; }

		public string ConnectionString
		{
			get
			{
				EncryptedConnectionString eConnectionString = new EncryptedConnectionString();
				// Parse base EncryptedConnectionString without extension properties
				eConnectionString.Parse(this.EncryptedConnectionString);
				// Fill extension properties before building
				eConnectionString.SetValue("Application Name", GetApplicationName());
				eConnectionString.SetValue("Workstation ID", Environment.MachineName);
				// The false argument builds the form handed to SQL, whereas the setter builds with
				// true for the stored form.
				return eConnectionString.BuildConnectionString(false);
			}
			set
			{
				// During resolution of value we must avoid modification so we must not use "Application Name" method parameter
				EncryptedConnectionString typedValue = new EncryptedConnectionString();
				typedValue.Parse(value);
				this.EncryptedConnectionString = typedValue.BuildConnectionString(true);
			}
		}

		internal static string GetApplicationName()
		{
			string applicationNamePart = null;
			var executingAssembly = Assembly.GetEntryAssembly();
			if (executingAssembly != null)
			{
				// Try to get at least something useful even when versions are not properly filled
				try
				{
					applicationNamePart = FileVersionInfo.GetVersionInfo(executingAssembly.Location).ProductName;
				}
				catch (Exception e)
				{
					Log.Warn("Unable to get product name", e);
				}
			}

			if (string.IsNullOrWhiteSpace(applicationNamePart))
			{
				// On fallback, use process name
				applicationNamePart = Process.GetCurrentProcess().ProcessName;
			}

			var result = $"{applicationNamePart}@{AppDomain.CurrentDomain.FriendlyName}";
			return result;
		}

		internal static string GetDefaultConfigPath()
		{
			const string configFileName = "LogConfig.config";
			// The file beside the executing assembly takes precedence. When it is absent, the
			// common application data path is returned whether or not it exists, so first writes
			// go there.
			var file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), configFileName);
			if (File.Exists(file))
			{
				return file;
			}

			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				"ValteMex",
				"OLM",
				"LogStorage",
				configFileName
			);
		}

		public void SetConnectionString(string connectionString)
		{
			string configFile = this.getConfigFile();
			// A fresh instance is serialized, so the parsed and rebuilt stored form is written
			// without changing this instance.
			var that = new LogConnectionStringStorage { ConnectionString = connectionString };
			// remove former implementation
			if (File.Exists(configFile))
			{
				// Deleting first matters because File.OpenWrite does not truncate, so shorter JSON
				// written over an older, longer file would leave trailing bytes.
				File.Delete(configFile);
			}
			else
			{
				// in case there is no common directory make sure it exists
				Directory.CreateDirectory(Path.GetDirectoryName(configFile));
			}

			Log.Info($"Storing connection string in {configFile}");
			DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(LogConnectionStringStorage));
			using (var stream = File.OpenWrite(configFile))
			{
				// The writer owns the stream, indents its output and writes UTF-8.
				using (XmlDictionaryWriter jsonWriter = JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8, true, true))
				{
					serializer.WriteObject(jsonWriter, that);
				}
			}
		}

		public string GetConnectionString()
		{
			string configFile = this.getConfigFile();
			// A missing file yields null, which LogConnectionStringProvider turns into
			// InvalidOperationException. Read or parse failures are logged with the path and
			// rethrown unchanged.
			if (File.Exists(configFile))
			{
				Log.Info($"Reading connection string from {configFile}");
				try
				{
					DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(LogConnectionStringStorage));
					using (var stream = File.OpenRead(configFile))
					{
						var ret = (LogConnectionStringStorage)serializer.ReadObject(stream);
						return ret.ConnectionString;
					}
				}
				catch (Exception)
				{
					Log.Error($"Failed to read connection string {configFile}");
					throw;
				}
			}

			return null;
		}
	}
}
