/*
 * An indication carries a type name and two property bags, one for itself and one for its source
 * instance.
 */
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public interface IIndication
	{
		string IndicationType { get; }

		PropertyBag GetIndicationProperties();

		PropertyBag GetSourceInstanceProperties();
	}
}
