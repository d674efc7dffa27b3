/*
 * An indication whose source is a network interface, identified by its node id and interface id.
 */
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Indications
{
    public sealed class InterfaceIndication : Indication
    {
        private readonly Interface _interface;

        public InterfaceIndication(IndicationType indicationType, Interface @interface)
            : base(indicationType)
        {
            this._interface = @interface;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            // The ids are read from the stored Interface each time this method is called, not at
            // construction.
            return new PropertyBag
            {
                {"InstanceType", "Orion.NPM.Interfaces"},
                {"NodeID", _interface.NodeID},
                {"InterfaceID", _interface.InterfaceID},
            };
        }
    }
}
