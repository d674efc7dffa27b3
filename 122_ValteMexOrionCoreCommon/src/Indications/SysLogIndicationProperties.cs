/*
 * Holds the fields of one syslog message and flattens them into a property bag keyed by the
 * property names. SysLogIndication builds its current and old bags from this and compares them key
 * by key.
 */
namespace ValteMex.Orion.Core.Common.Indications
{
    public class SysLogIndicationProperties
    {
        public long MessageID { get; set; }

        public int NodeID { get; set; }

        public bool Acknowledged { get; set; }

        public System.DateTime DateTime { get; set; }

        public int EngineID { get; set; }

        public string FirstIPInMessage { get; set; }

        public string Hostname { get; set; }

        public string IPAddress { get; set; }

        public string MacInMessage { get; set; }

        public string Message { get; set; }

        public string MessageType { get; set; }

        public string SecIPInMessage { get; set; }

        public int SysLogFacility { get; set; }

        public int SysLogSeverity { get; set; }

        public string SysLogTag { get; set; }

        /// <summary>
        /// Virtual, so a subclass can add or change entries. All fifteen keys are always added,
        /// even when a string value is null, so two bags from this method share the same key set.
        /// Numbers, booleans and DateTime are boxed and later compare by value through Equals.
        /// </summary>
        public virtual ValteMex.InformationService.Contract2.PropertyBag CreatePropertyBag()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            propertyBag.Add("MessageID", this.MessageID);
            propertyBag.Add("NodeID", this.NodeID);
            propertyBag.Add("Acknowledged", this.Acknowledged);
            propertyBag.Add("DateTime", this.DateTime);
            propertyBag.Add("EngineID", this.EngineID);
            propertyBag.Add("FirstIPInMessage", this.FirstIPInMessage);
            propertyBag.Add("Hostname", this.Hostname);
            propertyBag.Add("IPAddress", this.IPAddress);
            propertyBag.Add("MacInMessage", this.MacInMessage);
            propertyBag.Add("Message", this.Message);
            propertyBag.Add("MessageType", this.MessageType);
            propertyBag.Add("SecIPInMessage", this.SecIPInMessage);
            propertyBag.Add("SysLogFacility", this.SysLogFacility);
            propertyBag.Add("SysLogSeverity", this.SysLogSeverity);
            propertyBag.Add("SysLogTag", this.SysLogTag);
            return propertyBag;
        }
    }
}
