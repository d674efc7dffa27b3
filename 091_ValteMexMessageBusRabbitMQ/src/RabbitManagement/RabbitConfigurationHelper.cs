using System;
using System.IO;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    /// <summary>
    /// Provides tools for reading, updating and saving RabbitMQ configuration.
    /// </summary>
    internal class RabbitConfigurationHelper
    {
        /// <summary>
        /// Creates a new instance of <see cref="RabbitConfigurationHelper"/> for reading/writing
        /// <c>rabbitmq.config</c> in the given directory.
        /// </summary>
        /// <param name="configDir">Directory to read/write <c>rabbitmq.config</c> files in.</param>
        public RabbitConfigurationHelper(string configDir)
        {
            ConfigDir  = configDir ?? throw new ArgumentNullException(nameof(configDir));
            ConfigFile = Path.Combine(configDir, "rabbitmq.config");
        }

        private static readonly Log Log = new Log();

        /// <summary>
        /// Path to the <c>rabbitmq.config</c> file.
        /// </summary>
        public string ConfigFile { get; }

        /// <summary>
        /// Path to the configuration folder (<c>ConfigDir</c>).
        /// </summary>
        public string ConfigDir { get; }

        /// <summary>
        /// <para>
        /// Reads the configuration file as modifies it before writing it back to disk. The same
        /// object is also passed to the callback method, so that multiple modifications can be
        /// applied.
        /// </para>
        /// </summary>
        /// <param name="edit">Modification to apply.</param>
        public void EditConfigurationFile(Action<RabbitConfiguration> edit)
        {
            RabbitConfiguration config;

            // An unreadable or unparsable file is replaced by defaults rather than failing, so any
            // settings it held are lost when the edited configuration is saved.
            if (File.Exists(ConfigFile))
            {
                try
                {
                    config = new RabbitConfiguration(ConfigFile);
                }
                catch (Exception ex)
                {
                    Log.WarnFormat("Exception reading RabbitMQ configuration from {0}. Replacing " +
                                   "it with default instead. {1}", ConfigFile, ex);
                    
                    config = RabbitConfiguration.CreateDefault();
                }
            }
            else
            {
                Log.InfoFormat("RabbitMQ configuration not found. Creating default.");
                
                config = RabbitConfiguration.CreateDefault();
            }

            // Exceptions from the edit callback propagate, and nothing is written in that case.
            edit(config);

            Log.InfoFormat("Writing modified RabbitMQ configuration to {0}", ConfigFile);

            // The file is always rewritten, even when the edit changed nothing.
            config.Save(ConfigFile);
        }
    }
}
