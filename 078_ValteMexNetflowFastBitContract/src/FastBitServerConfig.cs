/*
 * Holds the server settings as a lazily created singleton. The settings are read from and written
 * to one XML file, which normally sits in a directory under the common application-data folder.
 * When that file is missing, a copy beside the executing assembly is used instead if one exists.
 * Each setting is registered as a ConfigPropertyItem, which ties an XML element name and default
 * value to a property through getter and setter lambdas. Loading asks every item to read its
 * element by name, and saving asks each item for an element in registration order. Any missing,
 * unreadable or unconvertible value falls back to that item's default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;
using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Contract.Helpers;

namespace ValteMex.Netflow.FastBit.Contract
{
	public class FastBitServerConfig
	{
		/// <summary>
		/// Version number is incremented after finishing a new feature which requires its own serialization handler.
		/// Serialization handler must be created first - it must understand new version. Any change in serialization handler
		/// which changes serialization protocol or anything that would prevent deserialization of an older version must
		/// increment this number.
		/// </summary>
		public const int ServerVersion = 411;

		/// <summary>
		/// Created lazily by Instance and null until the first access.
		/// </summary>
		private static FastBitServerConfig instance;
		private static readonly Log log = new Log();
		/// <summary>
		/// Set first in the constructor, because AddProperties derives the default data directory
		/// from it.
		/// </summary>
		private readonly string fastBaseBitDirectory;

		/// <summary>
		/// Filled once by the constructor. Its order is the element order that SaveToFile writes.
		/// Loading looks elements up by name, so their order in the file does not matter.
		/// </summary>
		private List<IConfigPropertyItem> propertyItems = new List<IConfigPropertyItem>();

		/// <summary>
		/// FastBit data directory.
		/// </summary>
		public string DatabaseDirectory { get; set; }

		/// <summary>
		/// FastBit swap files directory.
		/// </summary>
		public string SwapFilesDirectory { get; set; }

		/// <summary>
		/// FastBit view maximum bytes.
		/// </summary>
		public string ViewBytesMaximum { get; set; }

		/// <summary>
		/// The maximum number of observers. This will cause a segmentation fault if there are more observation than this. 
		/// </summary>
		public int MaxNodesCount { get; set; }

		/// <summary>
		/// Only allow append to partition if free space is above this threshold (in bytes).
		/// </summary>
		public string FreeSpaceLimitForAppend { get; set; }
		
		/// <summary>
		/// SQL Server connection string
		/// </summary>
		private string EncryptedSqlConnectionString { get; set; }
		/// <summary>
		/// SQL Server connection string
		/// </summary>
		public string SqlConnectionString
		{
			// An empty stored value returns an empty string without decrypting. Otherwise the
			// stored text goes through EncryptionHelper.DecryptData. The setter always stores the
			// EncryptData output.
			get { return string.IsNullOrEmpty(EncryptedSqlConnectionString) ? string.Empty : EncryptionHelper.DecryptData(EncryptedSqlConnectionString); }
			set { EncryptedSqlConnectionString = EncryptionHelper.EncryptData(value); }
		}

		public int StringHeapCacheSize { get; set; }

		public int StringHeapLargeFetchCountThreshold { get; set; }

		public bool ImmediateFlushing { get; set; }

		public int PartitionMaxRecords { get; set; }

        public int PartitionCapacityRefreshTime { get; set; }

		public int MaxIndexerThreadsNumber { get; set; }

		public int AppendBufferSize { get; set; }

		public string BackupDirectory { get; set; }

		public int StatsLoggingIntervalMinutes { get; set; }

		public bool EnableQueryStats { get; set; }

		public bool EnableQueryVerification { get; set; }

        public bool IsInstalled
        {
            get
            {
                // Tries the registry path in the native view first, then under Wow6432Node. The
                // result is true only when IsFlowStorageInstalled equals 1. A missing value counts
                // as 0, and a missing key means not installed.
                var regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ValteMex\Orion\NetFlow Traffic Analyzer")
                    ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\ValteMex\Orion\NetFlow Traffic Analyzer");

                if (regKey != null) {
                    var isInstalled = ((int) regKey.GetValue("IsFlowStorageInstalled", 0)) == 1;
                    regKey.Dispose();
                    return isInstalled;
                }
                else {
                    return false;
                }
            }
        }

	    public int ForeignFilesCheckLevel { get; set; }

        public uint BackgroundThreadsRestartRetryCount { get; set; }

        public uint BackgroundThreadsRestartTimeout { get; set; }

        public uint BackgroundThreadsTimeoutGrowthFactor { get; set; }

        public uint BackgroundThreadsResetStatsTimeout { get; set; }

		public string NativeAllocationThreshold { get; set; }

		public string SingleNativeAllocationThreshold { get; set; }

		/// <summary>
		/// Each item's lambdas capture this instance, so loading writes straight into the
		/// properties. Element names do not always match property names; for example,
		/// backgroundThreadsGrowthFactor feeds BackgroundThreadsTimeoutGrowthFactor.
		/// </summary>
		private void AddProperties(List<IConfigPropertyItem> items)
		{
			//keep the same order as in the configuration file
			items.Add(new ConfigPropertyItem<string>("storageBaseDirectory", Path.Combine(fastBaseBitDirectory, "Data"), () => DatabaseDirectory, x => DatabaseDirectory = x));

			items.Add(new ConfigPropertyItem<string>("swapFilesDirectory", string.Empty, () => SwapFilesDirectory, x => SwapFilesDirectory = x));

			items.Add(new ConfigPropertyItem<string>("viewBytesMaximum", "60%", () => ViewBytesMaximum, x => ViewBytesMaximum = x));

			items.Add(new ConfigPropertyItem<string>("NativeAllocationThreshold", "20%", () => NativeAllocationThreshold, value => NativeAllocationThreshold = value));
			
			items.Add(new ConfigPropertyItem<string>("SingleNativeAllocationThreshold", "256K", () => SingleNativeAllocationThreshold, value => SingleNativeAllocationThreshold = value));
			
			items.Add(new ConfigPropertyItem<int>("maxNodesCount", 50, () => MaxNodesCount, x => MaxNodesCount = x));

			items.Add(new ConfigPropertyItem<string>("freeSpaceLimitForAppend", "1 GB", () => FreeSpaceLimitForAppend, x => FreeSpaceLimitForAppend = x));

			// Bound to the encrypted backing property, so the file stores and reloads the
			// encrypted text and never the plain connection string.
			items.Add(new ConfigPropertyItem<string>("sqlServerConnectionString", string.Empty, () => EncryptedSqlConnectionString, x => EncryptedSqlConnectionString = x));

			items.Add(new ConfigPropertyItem<int>("stringHeapCacheSize", 1000000, () => StringHeapCacheSize, cacheSize => StringHeapCacheSize = cacheSize));

			items.Add(new ConfigPropertyItem<int>("stringHeapLargeFetchCountThreshold", 3000, () => StringHeapLargeFetchCountThreshold, threshold => StringHeapLargeFetchCountThreshold = threshold));

			items.Add(new ConfigPropertyItem<bool>("immediateFlushing", false, () => ImmediateFlushing, value => ImmediateFlushing = value));

			items.Add(new ConfigPropertyItem<int>("PartitionMaxRecords", 0, () => PartitionMaxRecords, value => PartitionMaxRecords = value));

			items.Add(new ConfigPropertyItem<int>("PartitionCapacityRefreshTime", 0, () => PartitionCapacityRefreshTime, value => PartitionCapacityRefreshTime = value));

		    items.Add(new ConfigPropertyItem<int>("MaxIndexerThreadsNumber", 0, () => MaxIndexerThreadsNumber, value => MaxIndexerThreadsNumber = value));

			items.Add(new ConfigPropertyItem<int>("AppendBufferSize", 15624, () => AppendBufferSize, value => AppendBufferSize = value));

			items.Add(new ConfigPropertyItem<string>("BackupDirectory", string.Empty, () => BackupDirectory, value => BackupDirectory = value));

			items.Add(new ConfigPropertyItem<int>("StatsLoggingIntervalMinutes", 5, () => StatsLoggingIntervalMinutes, value => StatsLoggingIntervalMinutes = value));
			
			items.Add(new ConfigPropertyItem<bool>("EnableQueryStats", true, () => EnableQueryStats, value => EnableQueryStats = value));

			items.Add(new ConfigPropertyItem<bool>("EnableQueryVerification", false, () => EnableQueryVerification, value => EnableQueryVerification = value));

			items.Add(new ConfigPropertyItem<int>("ForeignFilesCheckLevel", 1, () => ForeignFilesCheckLevel, value => ForeignFilesCheckLevel = value));

            items.Add(new ConfigPropertyItem<uint>("backgroundThreadsRestartRetryCount", 3u, () => BackgroundThreadsRestartRetryCount, value => BackgroundThreadsRestartRetryCount = value));

            items.Add(new ConfigPropertyItem<uint>("backgroundThreadsRestartTimeout", 60u, () => BackgroundThreadsRestartTimeout, value => BackgroundThreadsRestartTimeout = value));

            items.Add(new ConfigPropertyItem<uint>("backgroundThreadsGrowthFactor", 2u, () => BackgroundThreadsTimeoutGrowthFactor, value => BackgroundThreadsTimeoutGrowthFactor = value));
            
            items.Add(new ConfigPropertyItem<uint>("backgroundThreadsStatsExpiration", 600u, () => BackgroundThreadsResetStatsTimeout, value => BackgroundThreadsResetStatsTimeout = value));

		}

		/// <summary>
		/// Returns the singleton instance
		/// </summary>
		public static FastBitServerConfig Instance
		{
			// The first access runs the constructor, which loads the settings from the file or
			// from the defaults.
			get { return instance ?? (instance = new FastBitServerConfig()); }
		}

		/// <summary>
		/// XML full filename where configuration is stored
		/// </summary>
		public string FastBitConfigFilename { get; private set; }

		/// <summary>
		/// Creates a serialized version of current configuration.
		/// </summary>
		public void SaveToFile()
		{
			// Overwrites whichever file the constructor chose, which may be the copy beside the
			// assembly. Values are written with ToString, so booleans appear as True or False,
			// which Convert.ChangeType reads back.
			log.InfoFormat("Saving configuration to file: '{0}'", FastBitConfigFilename);
			XElement[] items = new XElement[propertyItems.Count];
			for (int i = 0; i < propertyItems.Count; ++i)
				items[i] = propertyItems[i].StoreXmlElement();

			// Serialize FastBit Configuration to XML and save it to the disc
			var fastBitConfig = new XElement("fastBitConfiguration", items);
			fastBitConfig.Save(FastBitConfigFilename);
			log.Info("Configuration has been saved");
		}

		public IEnumerable<IConfigPropertyItem> GetCurrentSettings()
		{
			// Returns the live list rather than a copy.
			return propertyItems;
		}

		/// <summary>
		/// Binds one setting to its XML element. The stored default is used whenever ReadElement
		/// finds no element. ValueStr and DefaultStr give the current and default values as text
		/// through ToString.
		/// </summary>
		public class ConfigPropertyItem<T> : IConfigPropertyItem
		{
            private Func<T> getter;
            private Action<T> setter;
            private readonly T defaultValue;

            public ConfigPropertyItem(string xmlElementName, T defaultValue, Func<T> getter, Action<T> setter)
            {
                this.XmlElementName = xmlElementName;
                this.getter = getter;
                this.setter = setter;
                this.defaultValue = defaultValue;
            }

			public XElement StoreXmlElement()
			{
				XElement item = new XElement(this.XmlElementName, new XText(this.getter().ToString()));
				return item;
			}

            public void LoadFromXmlElement(XContainer container)
            {
                // A null container makes ReadElement return the default, which is how LoadFromFile
                // resets a single item.
                var value = FastBitServerConfig.ReadElement(container, this.XmlElementName, this.defaultValue);
                this.setter.Invoke(value);
            }

			public string ValueStr { get { return getter().ToString(); } }

			public string DefaultStr { get { return defaultValue.ToString(); } }

            public string XmlElementName { get; private set; }


        }

		public interface IConfigPropertyItem
		{
			XElement StoreXmlElement();

            void LoadFromXmlElement(XContainer container);

			string XmlElementName { get; }

			string ValueStr { get; }

			string DefaultStr { get; }
		}

		private FastBitServerConfig()
		{
			// Same base directory that the client configuration uses, but this class uses a
			// different file name inside it.
			fastBaseBitDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "NTA", "FlowStorage");

			// If FastBit directory does not exists, create it
			if (!Directory.Exists(fastBaseBitDirectory))
			{
				log.InfoFormat("FastBit directory ('{0}') does not exists. Creating.", fastBaseBitDirectory);
				Directory.CreateDirectory(fastBaseBitDirectory);
			}

			FastBitConfigFilename = Path.Combine(fastBaseBitDirectory, "ServerConfig.xml");
		    // Used only when the primary file is absent and this file exists; in that case it
		    // becomes the file for both loading and saving.
		    var alternaticeLocationConfigFile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "ServerConfig.xml");
			if (!File.Exists(FastBitConfigFilename) && File.Exists(alternaticeLocationConfigFile))
		    {
				log.InfoFormat("Can't find file at: '{0}', using: '{1}' as config file location", FastBitConfigFilename, alternaticeLocationConfigFile);
				FastBitConfigFilename = alternaticeLocationConfigFile;
            }

			// AddProperties must run before LoadFromFile, because loading only walks the
			// registered items. Nothing is written here, so a missing file leaves the defaults in
			// memory until SaveToFile is called.
			AddProperties(propertyItems);
            LoadFromFile();
        }

		/// <summary>
		/// Initializes class with values loaded from XML configuration file located in C:\ProgramData\ValteMex\NTA\FlowStorage\ServerConfig.xml
		/// If file does not exist, default values are used.
		/// </summary>
		private void LoadFromFile()
		{
			try
			{
				log.Info("Loading FastBit Server configuration...");

				XElement fastBitConfiguration;

				if (File.Exists(FastBitConfigFilename))
				{
					log.InfoFormat("Loading configuration from file '{0}'.", FastBitConfigFilename);

					// Load and deserialize XML from disc
					fastBitConfiguration = XElement.Load(FastBitConfigFilename);

					// Setting the root to null makes every item below take its default.
					if (fastBitConfiguration.Name != "fastBitConfiguration")
					{
						log.Error("Can't find section: 'fastBitConfiguration'.");
						fastBitConfiguration = null;
					}
				}
				else
				{
					fastBitConfiguration = null;
					log.WarnFormat("File: '{0}' doesn't exist, loading defaults.", FastBitConfigFilename);					
				}
				
				// A conversion error in one item leaves that item at its default; later items
				// are still loaded.
				foreach (var item in propertyItems)
				{
					try
					{
						item.LoadFromXmlElement(fastBitConfiguration);
					}
					catch (Exception itemError)
					{
						log.ErrorFormat("Error loading configuration key '{0}', using default value. {1}", item.XmlElementName, itemError);
						// Calling again with null cannot hit a conversion, so the item gets its
						// default.
						item.LoadFromXmlElement(null);
					}
				}

				log.Info("FastBit Server Configuration has been loaded.");
			} catch (Exception x)
			{
				log.ErrorFormat("Error during configuration loading. {0}", x);
				foreach (var item in propertyItems)
				{
					item.LoadFromXmlElement(null);
				}
			}
		}

        /// <summary>
        /// With a null parent or a missing element, this returns defaultValue and only logs. The
        /// two log messages tell a missing key in a loaded file apart from running without a file.
        /// </summary>
        private static T ReadElement<T>(XContainer parent, string name, T defaultValue)
        {
            log.DebugFormat("Reading value for name: {0}", name);

            var element = parent == null ? null : parent.Element(name);
            if (element == null)
            {
                if (parent != null)
                {
                    log.InfoFormat("Configuration key '{0}' not found, using default value: '{1}'", name, defaultValue);
                }
                else
                {
                    log.InfoFormat("Using default value. key: '{0}', value: '{1}'", name, defaultValue);
                }
                return defaultValue;
            }
            
            log.DebugFormat("Returning value: '{0}' for key: '{1}'", element.Value, name);
            // Convert.ChangeType parses the text with the current culture. For example,
            // maxNodesCount holding "abc", or an empty int element, throws FormatException, and
            // LoadFromFile catches it and falls back to 50. An empty string element simply yields
            // an empty string.
            return (T) Convert.ChangeType(element.Value, typeof(T));
        }
	}
}
