/*
 * Data holder for an alerting object; NetObjectId joins ActiveObjectPrefix and CompositeId with a
 * colon.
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
		/// Prefix "N" and id "5" give "N:5"; a null part formats as empty text.
		/// </summary>
		public string NetObjectId => string.Format("{0}:{1}", ActiveObjectPrefix, CompositeId);
	}
}
