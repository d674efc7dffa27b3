/*
 * Alert-cleared indications. The indication is fixed to the OrionAlertClear type, and its
 * properties class adds the cleared time and object URIs to the base alert fields.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class AlertClearedIndication : AlertIndication
	{
		/// <summary>
		/// Uses the system account id when no account is given.
		/// </summary>
		public AlertClearedIndication(AlertIndicationProperties properties)
			: this(IndicationConstants.SystemAccountId, properties)
		{
		}

		public AlertClearedIndication(string accountId, AlertIndicationProperties properties)
			: base(Indications.IndicationType.OrionAlertClear, accountId, properties)
		{
		}
	}

	public class AlertClearedIndicationProperties : AlertIndicationProperties
	{
		public AlertClearedIndicationProperties()
		{
			// Runs after the base constructor and replaces its default type, Orion.AlertStatus.
			AlertType = "Orion.AlertActive";
		}

		public DateTime ClearedTime { get; set; }

        public IEnumerable<string> ObjectUris { get; set; }

        #region overrides

        public override PropertyBag CreatePropertyBag()
		{
			var result = base.CreatePropertyBag();

			result.Add("ClearedTime", this.ClearedTime);
			// ObjectUris is added as it is, so its value is null unless the caller set it.
			result.Add("ObjectUris", this.ObjectUris);

			return result;
		}

		#endregion
	}
}
