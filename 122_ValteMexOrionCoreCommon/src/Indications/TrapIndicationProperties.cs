/*
 * Holds one trap record's fields and flattens them into a property bag keyed by the property
 * names. TrapIndication compares two such bags, old and new, key by key.
 */
namespace ValteMex.Orion.Core.Common.Indications
{
    public class TrapIndicationProperties
    {
        public long TrapID { get; set; }

        public bool Acknowledged { get; set; }

        public int ColorCode { get; set; }

        public string Community { get; set; }

        public System.DateTime DateTime { get; set; }

        public int EngineID { get; set; }

        public string Hostname { get; set; }

        public string IPAddress { get; set; }

        public int NodeID { get; set; }

        public string Tag { get; set; }

        public string TrapType { get; set; }

        /// <summary>
        /// Virtual, so a subclass can extend the bag. All eleven keys are always added, null
        /// strings included, so two bags from here share one key set and every key is compared in
        /// CheckProperties. Value types are boxed and compare by value.
        /// </summary>
        public virtual ValteMex.InformationService.Contract2.PropertyBag CreatePropertyBag()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            propertyBag.Add("TrapID", this.TrapID);
            propertyBag.Add("Acknowledged", this.Acknowledged);
            propertyBag.Add("ColorCode", this.ColorCode);
            propertyBag.Add("Community", this.Community);
            propertyBag.Add("DateTime", this.DateTime);
            propertyBag.Add("EngineID", this.EngineID);
            propertyBag.Add("Hostname", this.Hostname);
            propertyBag.Add("IPAddress", this.IPAddress);
            propertyBag.Add("NodeID", this.NodeID);
            propertyBag.Add("Tag", this.Tag);
            propertyBag.Add("TrapType", this.TrapType);
            return propertyBag;
        }
    }
}
