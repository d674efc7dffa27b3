/*
 * Alert indications built from BasicAlertIndicationProperties, with triggered and reset variants
 * that always use the system account. The static constructor calls the same registration as
 * AlertIndication. The helper's once-per-domain flag keeps the counter hook from being added
 * twice.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class BasicAlertIndication : Indication
	{
		protected BasicAlertIndicationProperties Properties { get; set; }

		static BasicAlertIndication()
		{
			AlertIndicationHelper.RegisterAlertIndicationHooks();
		}

		public BasicAlertIndication(IndicationType indicationType, string accountId,
			BasicAlertIndicationProperties properties)
			: base(indicationType, accountId)
		{
			// Checked here because GetSourceInstanceProperties calls into the properties object.
			if (properties == null)
				throw new ArgumentNullException("properties");

			this.Properties = properties;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			return this.Properties.CreatePropertyBag();
		}
	}

	public class BasicAlertTriggeredIndication : BasicAlertIndication
	{
		public BasicAlertTriggeredIndication(BasicAlertIndicationProperties properties)			
			: base(Indications.IndicationType.OrionAlertTriggered, IndicationConstants.SystemAccountId, properties)
		{
		}
	}

	public class BasicAlertResetIndication : BasicAlertIndication
	{
		/// <summary>
		/// Accepts any basic alert properties; pass BasicAlertResetIndicationProperties to include
		/// ResetTime.
		/// </summary>
		public BasicAlertResetIndication(BasicAlertIndicationProperties properties)
			: base(Indications.IndicationType.OrionAlertReset, IndicationConstants.SystemAccountId, properties)
		{
        }
    }

	public class BasicAlertResetIndicationProperties : BasicAlertIndicationProperties
	{
        #region public properties
                
        public DateTime ResetTime { get; set; }

        #endregion

        #region overrides

        public override PropertyBag CreatePropertyBag()
        {
            var result = base.CreatePropertyBag();

            result.Add("ResetTime", this.ResetTime);

            return result;
        }

        #endregion
    }
}
