/*
 * Base for indications that holds an indication type enum value and an optional account ID. It
 * turns the enum into its topic string through IndicationHelper and builds the indication
 * properties, leaving source instance properties to subclasses.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public abstract class Indication : IIndication
	{
        protected readonly string accountId;
		protected IndicationType indicationType { get; private set; }

        protected Indication(IndicationType indicationType)
        {
            this.indicationType = indicationType;
        }

        /// <summary>
        /// Throws when accountId is null or empty, so an instance built through this constructor
        /// always carries an account ID.
        /// </summary>
        protected Indication(IndicationType indicationType, string accountId) : this(indicationType)
        {
            if (String.IsNullOrEmpty(accountId))
                throw new ArgumentNullException("accountId", "Argument must be specified.");
            
            this.accountId = accountId;
        }

        public string IndicationType
        {
            get { return Indications.IndicationHelper.GetIndicationType(indicationType); }
        }

        public virtual PropertyBag GetIndicationProperties()
        {
            var properties = IndicationHelper.GetIndicationProperties();
            
            // An account ID given to the constructor overrides the one IndicationHelper filled in
            // from AccountContext.
            if (!String.IsNullOrEmpty(accountId))
                properties[IndicationConstants.AccountId] = accountId;
            
            return properties;
        }

        public abstract PropertyBag GetSourceInstanceProperties();
	}
}
