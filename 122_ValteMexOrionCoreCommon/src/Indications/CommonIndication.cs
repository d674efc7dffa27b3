/*
 * An indication holds a type string plus two property bags: one for the source instance and one
 * for the indication itself, none of which change after construction. The public constructors take
 * an IndicationType and convert it through IndicationHelper.GetIndicationType. The two-argument
 * form fills the indication bag from IndicationHelper.GetIndicationProperties(). Create produces
 * one indication per source bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class CommonIndication : IIndication
    {
        private readonly PropertyBag SourceInstanceProperties;
        private readonly PropertyBag IndicationProperties;
        private readonly string indicationTypeString;

        public string IndicationType
        {
            get { return indicationTypeString; }
        }

        /// <summary>
        /// Select is deferred, so new instances are built on every enumeration. A null bag in the
        /// sequence throws only when it is reached.
        /// </summary>
        public static IEnumerable<CommonIndication> Create(IndicationType indicationType, IEnumerable<PropertyBag> sourceInstanceProperties)
        {
            return sourceInstanceProperties.Select(source => new CommonIndication(indicationType, source));
        }

        /// <summary>
        /// All three arguments are validated here, so every public constructor path rejects an
        /// empty type or a null bag.
        /// </summary>
        protected CommonIndication(string indicationType, PropertyBag sourceInstanceProperties, PropertyBag indicationProperties)
        {
            if (String.IsNullOrEmpty(indicationType))
                throw new ArgumentException(@"IsNullOrEmpty", "indicationType");
            if (sourceInstanceProperties == null)
                throw new ArgumentNullException("sourceInstanceProperties");
            if (indicationProperties == null)
                throw new ArgumentNullException("indicationProperties");

            this.SourceInstanceProperties = sourceInstanceProperties;
            this.IndicationProperties = indicationProperties;
            indicationTypeString = indicationType;
        }

        public CommonIndication(IndicationType indicationType, PropertyBag sourceInstanceProperties, PropertyBag indicationProperties)
            : this(IndicationHelper.GetIndicationType(indicationType), sourceInstanceProperties, indicationProperties)
        {
        }

        public CommonIndication(IndicationType indicationType, PropertyBag sourceInstanceProperties)
            : this(indicationType, sourceInstanceProperties, IndicationHelper.GetIndicationProperties())
        {
        }

        public PropertyBag GetSourceInstanceProperties()
        {
            return SourceInstanceProperties;
        }

        public PropertyBag GetIndicationProperties()
        {
            return IndicationProperties;
        }
    }
}
