using System.IO;
using System.Linq;
using ValteMex.MessageBus.RabbitMQ.ErlangConfig;

namespace ValteMex.MessageBus.RabbitMQ
{
	/// <summary>
	/// The broker's classic configuration file (rabbitmq.config): one Erlang term, read, edited and
	/// written back.
	/// </summary>
	public class RabbitConfiguration
	{
		private const string DefaultConfiguration = "[{rabbit, []}]";

		internal ErlangStatement Statement { get; }

		/// <summary>
		/// Throws when the file cannot be read or parsed, or holds no term.
		/// </summary>
		public RabbitConfiguration(string configFile)
		{
			using (var reader = File.OpenText(configFile))
			{
				Statement = new ErlangParser(reader).ParseStatements().First();
			}
		}

		private RabbitConfiguration(ErlangStatement statement)
		{
			Statement = statement;
		}

		public static RabbitConfiguration CreateDefault()
		{
			return new RabbitConfiguration(new ErlangStatement { Value = ErlangValue.Parse(DefaultConfiguration) });
		}

		public void Save(string configFile)
		{
			using (var writer = File.CreateText(configFile))
			{
				Statement.WriteTo(writer);
			}
		}
	}

	/// <summary>
	/// Partition handling modes for cluster settings.
	/// </summary>
	public enum ClusterPartitionHandling
	{
		Ignore,
		PauseMinority,
		AutoHeal
	}

	/// <summary>
	/// Member names are lower case, matching the config values if written with ToString.
	/// </summary>
	public enum VmMemoryCalculationStrategy
	{
		erlang,
		rss,
		allocated
	}
}
