/*
 * An indication whose source-instance properties are whatever bag the caller supplies.
 */
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class ThresholdIndication : Indication
    {
        private readonly PropertyBag _sourceProperties;

        public ThresholdIndication(IndicationType indicationType, PropertyBag sourceProperties) : base(indicationType)
        {
            _sourceProperties = sourceProperties;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            // Returns the same bag instance it was given, so changes made to it by either side are
            // shared.
            return _sourceProperties;
        }
    }
}
