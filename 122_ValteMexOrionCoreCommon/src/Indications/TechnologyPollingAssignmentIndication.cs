/*
 * Wraps a caller-built property bag as an indication's source properties and adds nothing of its
 * own.
 */
namespace ValteMex.Orion.Core.Common.Indications
{
    internal class TechnologyPollingAssignmentIndication : Indication
    {
        private readonly ValteMex.InformationService.Contract2.PropertyBag _sourceProperties;

        public TechnologyPollingAssignmentIndication(IndicationType indicationType, ValteMex.InformationService.Contract2.PropertyBag sourceProperties)
          : base(indicationType)
        {
            this._sourceProperties = sourceProperties;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            // Returns the stored bag itself rather than a copy, so later changes the caller makes
            // to it show here.
            return this._sourceProperties;
        }
    }
}
