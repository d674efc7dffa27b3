using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
	/// <summary>
	/// The type of License Consumer.
	/// </summary>
	[DataContract(Name = "ConsumerType", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
	public enum ConsumerType
	{
		/// <summary>
		/// Declared first, so it is 0 and the default for an unset member.
		/// </summary>
		[EnumMember]
		None,

        [EnumMember]
		OrionServer,

		[EnumMember]
		OrionPool
    }
}
