namespace ValteMex.MessageBus.RabbitMQ
{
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
