/*
 * Reports a change to an action's properties by comparing a new property set with an old one. The
 * constructor turns both sets into name/value bags, adds the assignment fields if they are given,
 * and computes the changed subset once. GetSourceInstanceProperties then merges the assignment
 * fields, the changed values and a PreviousProperties bag that holds the old value of each changed
 * key.
 */
using System;
using System.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Models.Actions;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class ActionPropertiesIndication : Indication
	{
		public PropertyBag ActionsAssignProperties { get; }
		public PropertyBag ActionProperties { get; }
		public PropertyBag OldProperties { get; }
		public PropertyBag ChangedProperties { get; }

		public ActionPropertiesIndication(IndicationType indicationType, ActionProperties newProperties,
			ActionProperties oldProperties, ActionsAssignmentsProperties properties) : base(indicationType)
		{
			if (newProperties == null)
				throw new ArgumentNullException(nameof(newProperties));
			ActionProperties = CreatePropertyBag(newProperties);

			if (oldProperties == null)
				throw new ArgumentNullException(nameof(oldProperties));
			OldProperties = CreatePropertyBag(oldProperties);

			if (properties != null)
				ActionsAssignProperties = properties.CreatePropertyBag();

			// This must run after both bags are assigned, because GetChangedProperties reads
			// ActionProperties and OldProperties.
			ChangedProperties = GetChangedProperties();
		}

		public override PropertyBag GetIndicationProperties()
		{
			PropertyBag bag = base.GetIndicationProperties();
			bag["SourceInstanceType"] = "Orion.ActionsProperties";
			return bag;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			PropertyBag properties;
			PropertyBag bag;
			properties = new PropertyBag();
			properties.Add("InstanceType", "Orion.ActionsProperties");

			if (this.ActionsAssignProperties != null && this.ActionsAssignProperties.Any())
			{
				foreach (var kvp in ActionsAssignProperties)
				{
					properties.Add(kvp.Key, kvp.Value);
				}
			}

			bag = new PropertyBag();
			foreach (var kvp in ChangedProperties)
			{
				// Assignment fields take precedence: a changed property whose name is already
				// present keeps the assignment value.
				if (!properties.ContainsKey(kvp.Key))
				{
					properties.Add(kvp.Key, kvp.Value);
				}
				// A key missing from the old set gets null, so a newly added property looks the
				// same here as one that was null before. Example: new {A=1, B=2} and old {A=1}
				// give changed {B=2} and PreviousProperties {B=null}.
				bag.Add(kvp.Key, OldProperties.ContainsKey(kvp.Key) ? OldProperties[kvp.Key] : null);
			}
			properties.Add("PreviousProperties", bag);
			return properties;
		}

		private PropertyBag CreatePropertyBag(ActionProperties actionProperties)
		{
			var properties = new PropertyBag();
			foreach (var actionProperty in actionProperties)
			{
				properties.Add(actionProperty.PropertyName, actionProperty.PropertyValue);
			}
			return properties;
		}

		private PropertyBag GetChangedProperties()
		{
			var changedProperties = new PropertyBag();
			foreach (var p in ActionProperties)
			{
				bool changed = false;

				if (OldProperties.ContainsKey(p.Key))
				{
					var newValue = p.Value;
					var oldValue = OldProperties[p.Key];
					// Two nulls count as equal, null against non-null counts as changed, and
					// otherwise Equals decides; a key absent from the old set is always changed.
					// Properties that exist only in the old set are never reported.
					changed = !((newValue == null && oldValue == null) || (newValue != null && oldValue != null && newValue.Equals(oldValue)));
				}
				else
				{
					changed = true;
				}

				if (changed)
				{
					changedProperties.Add(p.Key, p.Value);
				}
			}
			return changedProperties;
		}

		public class ActionsAssignmentsProperties
		{
			public int ActionID { get; set; }
			public int ParentID { get; set; }
			public string EnvironmentType { get; set; }
			public string CategoryType { get; set; }

			public virtual PropertyBag CreatePropertyBag()
			{
				var properties = new PropertyBag();
				properties.Add("ActionID", ActionID);
				properties.Add("ParentID", ParentID);
				properties.Add("EnvironmentType", EnvironmentType);
				properties.Add("CategoryType", CategoryType);
				return properties;
			}
		}
	}
}
