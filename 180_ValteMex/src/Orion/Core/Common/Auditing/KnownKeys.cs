namespace ValteMex.Orion.Core.Common.Auditing
{
	public static class KnownKeys
	{
		/// <summary>
		/// NodeID can be used when node is known. This variables should be used in all cases where is detected node.
		/// </summary>
		public static readonly string NodeID = "Node_ObjectId";

		/// <summary>
		/// NetObject is little bit colluding with NodeID, but mainly is because of view variable originaly proposed as NodeID.
		/// We want to do not use this variable anymore!!! # see NodeID
		/// </summary>
		public static readonly string NetObject = "NetObject";
	}
}
