/*
 * Describes an action-assignment change as an indication whose source instance type is fixed to
 * Orion.ActionsAssignments. The constructor checks and stores the action fields.
 * GetIndicationProperties sets SourceInstanceType on the base bag, and GetSourceInstanceProperties
 * returns a bag built from the stored fields.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class ActionAssignmentsIndication : Indication
	{
		public string InstanceType { get { return "Orion.ActionsAssignments"; } }

		public int ActionID { get; }
		public int ParentID { get; }
		public string EnvironmentType { get; }
		public string CategoryType { get; }

		/// <summary>
		/// A new bag is built on every read, so changing a returned bag does not affect later
		/// reads.
		/// </summary>
		public PropertyBag ActionAssignmentsBag
		{
			get
			{
				var bag = new PropertyBag();
				bag.Add("InstanceType", InstanceType);
				bag.Add("ActionID", ActionID);
				bag.Add("ParentID", ParentID);
				bag.Add("EnvironmentType", EnvironmentType);
				bag.Add("CategoryType", CategoryType);
				return bag;
			}
		}

		public ActionAssignmentsIndication(IndicationType indicationType, int actionId, int parentId, string environmentType, string categoryType) : base(indicationType)
		{
			// IDs must be positive; zero or a negative value throws, with the parameter name as
			// the message.
			if (actionId <= 0)
				throw new ArgumentException(nameof(actionId));
			ActionID = actionId;

			if (parentId <= 0)
				throw new ArgumentException(nameof(parentId));
			ParentID = parentId;

			EnvironmentType = environmentType ?? throw new ArgumentNullException(nameof(environmentType));
			// Unlike EnvironmentType, CategoryType may be null.
			CategoryType = categoryType;
		}


		public override PropertyBag GetIndicationProperties()
		{
			PropertyBag bag = base.GetIndicationProperties();
			bag["SourceInstanceType"] = this.InstanceType;
			return bag;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			return this.ActionAssignmentsBag;
		}
	}
}
