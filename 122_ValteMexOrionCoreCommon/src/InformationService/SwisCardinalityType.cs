/*
 * The three cardinality values Parse produces, numbered 0 to 2.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public enum SwisCardinalityType
	{
		[EnumMember] Zero = 0,
		[EnumMember] Single = 1,
		[EnumMember] Many = 2
	}
}
