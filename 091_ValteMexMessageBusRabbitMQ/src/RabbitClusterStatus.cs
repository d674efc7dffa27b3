using System.Collections.Generic;
using System.Linq;
using ValteMex.MessageBus.RabbitMQ.ErlangConfig;

namespace ValteMex.MessageBus.RabbitMQ
{
	/// <summary>
	/// The cluster as "rabbitmqctl cluster_status --formatter erlang" reports it: its name, the
	/// nodes it knows (disc and ram) and those running.
	/// </summary>
	public class RabbitClusterStatus
	{
		public string ClusterName { get; private set; }
		public string[] Nodes { get; private set; }
		public string[] RunningNodes { get; private set; }

		/// <summary>
		/// Reads the proplist the command prints; keys it does not know are skipped.
		/// </summary>
		public static RabbitClusterStatus Parse(string clusterStatusOutput)
		{
			var status = new RabbitClusterStatus { Nodes = new string[0], RunningNodes = new string[0] };
			var items = (ErlangList)ErlangValue.Parse(clusterStatusOutput);
			foreach (var item in items.Values.OfType<ErlangTuple>())
			{
				switch (item.Key)
				{
					case "nodes":
						// {nodes, [{disc, [...]}, {ram, [...]}]}
						status.Nodes = ((ErlangList)item.Value).Values.OfType<ErlangTuple>()
							.SelectMany(t => AtomValues(t.Value)).ToArray();
						break;
					case "running_nodes":
						status.RunningNodes = AtomValues(item.Value).ToArray();
						break;
					case "cluster_name":
						status.ClusterName = string.Concat(((ErlangList)item.Value).Values.OfType<ErlangString>().Select(s => s.Value));
						break;
				}
			}
			return status;
		}

		private static IEnumerable<string> AtomValues(ErlangValue list)
		{
			return ((ErlangList)list).Values.OfType<ErlangAtom>().Select(a => a.Value);
		}
	}
}
