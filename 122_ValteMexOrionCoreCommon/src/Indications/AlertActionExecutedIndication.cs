/*
 * Builds the indication for an executed alert action. The execution details travel as Message
 * among the base indication properties. The source instance describes the alert configuration by
 * ID and name, plus an IndicationSource marker set to the class name; the marker's key and value
 * are public static fields so they can be compared against.
 */
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Models.Actions.Contexts;

namespace ValteMex.Orion.Core.Common.Indications
{
	internal class AlertActionExecutedIndication : Indication
	{
		public static readonly string IndicationSourceKey = "IndicationSource";
		public static readonly string IndicationSourceValue = nameof(AlertActionExecutedIndication);

		public PropertyBag AlertProperties { get; private set; }

		private AlertingActionContext _alertContext;
		private string _executionDetails;

		public AlertActionExecutedIndication(IndicationType indicationType, AlertingActionContext alertContext,
												string executionDetails)
											: base(indicationType)
		{
			_alertContext = alertContext;
			_executionDetails = executionDetails;
		}

		/// <summary>
		/// The message is sent along with the base indication properties.
		/// </summary>
		public override PropertyBag GetIndicationProperties()
		{
			var indicationProperties = base.GetIndicationProperties();
			indicationProperties.Add("Message", _executionDetails);
			return indicationProperties;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			var sourceInstanceProperties = new PropertyBag();
			sourceInstanceProperties.Add("InstanceType", "Orion.AlertConfigurations");
			// The alert context is first dereferenced here, so a null context given to the
			// constructor fails only when source properties are requested.
			sourceInstanceProperties.Add("AlertID", _alertContext.AlertObjectId);
			sourceInstanceProperties.Add("Name", _alertContext.AlertContext.AlertName);
			sourceInstanceProperties.Add(IndicationSourceKey, IndicationSourceValue);
			return sourceInstanceProperties;
		}
	}
}
