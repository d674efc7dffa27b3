/*
 * Flag enum of evaluation states whose members are distinct bits, so they can be combined, e.g.
 * EvaluationStarted | ActivatedCommercial gives 20, while None is zero.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
	/// <summary>
	/// License evaluation state.
	/// </summary>
	[DataContract(Name = "EvaluationState", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
	[Flags]
	public enum EvaluationState
    {
		[EnumMember]
		None = 0,

		[EnumMember]
		EvaluationNotStarted = 2,

		[EnumMember]
		EvaluationStarted = 4,

		[EnumMember]
		EvaluationExpired = 8,

		[EnumMember]
		ActivatedCommercial = 16
    }
}
