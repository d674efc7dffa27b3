/*
 * Represents the end of a user session and carries the client IP address in both the indication
 * properties and the source-instance properties.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class SessionEndIndication : Indication
    {
        private readonly string IPAddress;

        public SessionEndIndication(IndicationType indicationType, string accountId, string ipAddress) : base(indicationType, accountId)
        {
            // Only SessionClose is accepted; any other type throws ArgumentException before the
            // address is stored.
            if (indicationType != Indications.IndicationType.SessionClose)
            {
                throw new ArgumentException(
                    string.Format("Invalid indication type {0}.", indicationType), "indicationType");
            }

            IPAddress = ipAddress;
        }

        public override PropertyBag GetIndicationProperties()
        {
            // Extends the base bag instead of replacing it.
            var properties = base.GetIndicationProperties();
            properties.Add("IPAddress", IPAddress);
            return properties;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag result = new PropertyBag();
            result.Add("IPAddress", IPAddress);
            return result;
        }
    }
}
