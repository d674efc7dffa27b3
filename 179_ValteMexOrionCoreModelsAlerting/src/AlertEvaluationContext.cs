/*
 * Wraps one PropertyBag of values under a fixed data-contract name and namespace, so the
 * serialized identity does not follow the class's own name.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Models.Alerting
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/propertybag", Name = "AlertEvaluationContext")]
    public class AlertEvaluationContext
    {
        [DataMember]
        public PropertyBag PropertiesValues { get; set; }

        public AlertEvaluationContext()
        {
            PropertiesValues = new PropertyBag();
        }

        public AlertEvaluationContext(AlertEvaluationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // A null source bag stays null; otherwise the copy gets its own new PropertyBag
            // instance built from the source's bag.
            PropertiesValues = context.PropertiesValues == null
                ? null
                : new PropertyBag(context.PropertiesValues);
        }

        /// <summary>
        /// A null bag prints as "PropertiesValues: " with nothing after it.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PropertiesValues: {0}", PropertiesValues);
        }
    }
}
