/*
 * Empty abstract data-contract base; its protected constructor permits only subclass instances.
 */
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Models.Alerting
{
    [DataContract]
    public abstract class AlertCondition
    {
        protected AlertCondition()
        {

        }
    }
}
