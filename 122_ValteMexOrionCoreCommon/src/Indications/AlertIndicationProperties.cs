/*
 * Holds the common fields of an alert indication and turns them into the PropertyBag used as its
 * source-instance properties. Subclasses override CreatePropertyBag, call this version first and
 * then append their own keys.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class AlertIndicationProperties
    {
        /// <summary>
        /// Default alert type. Subclasses such as AlertClearedIndicationProperties replace it in
        /// their constructors.
        /// </summary>
        private string _alertType = "Orion.AlertStatus";

        public int AlertId { get; set; }
        public string AlertName { get; set; }
        public Guid AlertDefinitionId { get; set; }
        public int AlertObjectId { get; set; }
        public string ObjectId { get; set; }
        public string ObjectType { get; set; }
        public string ObjectName { get; set; }
        public string NetObject { get; set; }
        public string EntityCaption { get; set; }

        public DateTime TriggerTimeStamp { get; set; }
        public string AlertType
        {
            get { return _alertType; }
            set { _alertType = value; }
        }
        public string DetailsUrl { get; set; }
        public string Message { get; set; }
        public string Severity { get; set; }
        public string EntityUri { get; set; }
        public string EntityType { get; set; }

        public PropertyBag UserProperties { get; set; }

        public AlertIndicationProperties()
        {
            // Starts as an empty bag, so it is not null unless a caller sets it to null.
            UserProperties = new PropertyBag();
        }

        #region public methods

        public virtual PropertyBag CreatePropertyBag()
        {
            // Adds all seventeen fields under fixed keys whether they are set or not, so unset
            // strings appear as null and unset numbers as zero. The key AlertID differs in case
            // from the AlertId property name.
            PropertyBag result = new PropertyBag();
            result.Add("AlertID", AlertId);
            result.Add("AlertName", AlertName);
            result.Add("AlertDefinitionId", AlertDefinitionId);
            result.Add("AlertObjectId", AlertObjectId);
            result.Add("ObjectId", ObjectId);
            result.Add("ObjectType", ObjectType);
            result.Add("ObjectName", ObjectName);
            result.Add("NetObject", NetObject);
            result.Add("TriggerTimeStamp", TriggerTimeStamp);
            result.Add("AlertType", AlertType);
            result.Add("DetailsUrl", DetailsUrl);
            result.Add("Message", Message);
            result.Add("Severity", Severity);
            result.Add("EntityUri", EntityUri);
            result.Add("EntityType", EntityType);
            result.Add("EntityCaption", EntityCaption);
            // The user bag is nested as a single value, not merged into the result.
            result.Add("UserProperties", UserProperties);

            return result;
        }

        #endregion
    }
}
