/*
 * Plain settable data holder for an alerting object whose prefix and composite id combine into one
 * identifier.
 */
namespace ValteMex.Orion.Core.Common.Alerting
{
	public class NetObjectData
	{
		public string ActiveObject { get; set; }

		public string CompositeId { get; set; }

		public string ObjectType { get; set; }

		public string ObjectName { get; set; }

		public int NodeID { get; set; }

		public string NodeName { get; set; }

		public string ActiveObjectPrefix { get; set; }

		/// <summary>
		/// Rebuilt on every read, with null parts becoming empty text; for example, prefix "N" and
		/// composite id "5" give "N:5".
		/// </summary>
		public string NetObjectId => $"{ActiveObjectPrefix}:{CompositeId}";
	}
}
