/*
 * Builds the source-instance bag for a deleted active alert. The bag holds a fixed instance type
 * plus the alert object id converted to a string, keyed AlertObjectID.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class AlertDeletedIndicationProperties
	{
		public int AlertObjectId
		{
			get; 
			set;
		}

		public virtual PropertyBag CreatePropertyBag()
		{
			var result = new PropertyBag
			      	{
			      		{"InstanceType", "Orion.AlertActive"},
			      		{"AlertObjectID", Convert.ToString(AlertObjectId)}
			      	};
			return result;
		}
	}
}
