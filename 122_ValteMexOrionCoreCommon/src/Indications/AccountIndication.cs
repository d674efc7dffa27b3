/*
 * An indication about an account being created or deleted. It carries the subject account's id in
 * its indication properties and a fixed Orion.Accounts instance type as its source.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class AccountIndication : Indication
	{
		private readonly string subjectAccountId;

		public AccountIndication(IndicationType indicationType, string subjectAccountId) : base(indicationType)
		{
			// The base constructor has already run by this point; any indication type other than
			// instance created or instance deleted is rejected here.
			if (indicationType != Indications.IndicationType.System_InstanceCreated && indicationType != Indications.IndicationType.System_InstanceDeleted)
				throw new ArgumentException("Illegal value of argument.", "indicationType");

			this.subjectAccountId = subjectAccountId;
		}

		public override PropertyBag GetIndicationProperties()
		{
			var result = base.GetIndicationProperties();

			result.Add("SubjectAccountId", subjectAccountId);

			return result;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			return new PropertyBag
			{
				{"InstanceType", "Orion.Accounts"}
			};
		}
	}
}
