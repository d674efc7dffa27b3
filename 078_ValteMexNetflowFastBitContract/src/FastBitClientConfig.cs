/*
 * Keeps one process-wide client setting, the server address, in an XML file that lives in a
 * directory under the common application-data folder. The first read of Instance runs the private
 * constructor. It creates the directory if needed, sets the default address, and then either loads
 * the file or, when the file is absent, writes one holding the default. SetServerAddress changes
 * only the in-memory value, so SaveToFile must be called to persist it.
 */
using System;
using System.IO;
using System.Xml.Linq;
using ValteMex.Logging;

namespace ValteMex.Netflow.FastBit.Contract
{
	public class FastBitClientConfig
	{
		public const string DefaultServerAddress = "net.pipe://localhost/orion/nta/FlowStorageService";

		private readonly string fastBitBaseDirectory;
		private readonly string fastBitConfigFilename;
		/// <summary>
		/// Created lazily by Instance and null until the first access.
		/// </summary>
		private static FastBitClientConfig configuration;

		private static readonly Log log = new Log();

		public string ServerAddress { get; private set; }

		public static FastBitClientConfig Instance
		{
			get { return configuration ?? (configuration = new FastBitClientConfig()); }
		}

		/// <summary>
		/// Compares ordinally and ignoring case, so an address that differs from the default only
		/// in letter case still counts as the local pipe.
		/// </summary>
		public bool IsServerAddressSetToLocalPipe { get { return  ServerAddress.Equals(DefaultServerAddress, StringComparison.OrdinalIgnoreCase); } }

		private FastBitClientConfig()
		{
			fastBitBaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "NTA", "FlowStorage");

			// If FastBit base directory does not exists, create it
			if (!Directory.Exists(fastBitBaseDirectory))
			{
				log.InfoFormat("FastBit base directory ('{0}') does not exists. Creating.", fastBitBaseDirectory);
				Directory.CreateDirectory(fastBitBaseDirectory);
			}

			fastBitConfigFilename = Path.Combine(fastBitBaseDirectory, "ClientConfig.xml");

			// Defaults go in before loading, so a file that fails to load or has another root
			// element leaves the default address in place.
			SetDefaults();

			// If FastBit configuration file exists, load if from it
			// otherwise create it with default values
			if (File.Exists(fastBitConfigFilename))
			{
				log.InfoFormat("Loading configuration from file '{0}'.", fastBitConfigFilename);
				LoadFromFile();
			}
			else
			{
				log.InfoFormat("Configuration file '{0}' does not exists. Creating new one with default values.", fastBitConfigFilename);
				SaveToFile();
			}
		}

		private void SetDefaults()
		{
			ServerAddress = DefaultServerAddress;
		}

		private void LoadFromFile()
		{
			try
			{
				// Load and deserialize XML from disc
				var fastBitClientConfiguration = XElement.Load(fastBitConfigFilename);

				// A file with a different root name is ignored without logging. A missing
				// serverAddress element throws here and is caught below, which keeps the default.
				if (fastBitClientConfiguration.Name == "fastBitConfiguration")
				{
					ServerAddress = fastBitClientConfiguration
						.Element("serverAddress").Value;
				}
			}
			catch (Exception x)
			{
				log.ErrorFormat("Error during configuration loading. {0}", x);
			}
		}

		public void SetServerAddress(string address)
		{
			ServerAddress = address;
		}

		public void SaveToFile()
		{
			// Serialize FastBit Configuration to XML and save it to the disc
			var fastBitConfig = new XElement("fastBitConfiguration",
				new XElement("serverAddress", new XText(ServerAddress))
			);
			fastBitConfig.Save(fastBitConfigFilename);
		}
	}
}
