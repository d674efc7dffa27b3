/*
 * Validation attribute that accepts only list values holding at least a given number of elements.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.Diagnostics.WebApi.Validation
{
	public class MinElementsAttribute : ValidationAttribute
	{
		private readonly int minElements;

		public MinElementsAttribute(int minElements)
		{
			this.minElements = minElements;
		}

		public override bool IsValid(object value)
		{
			var list = value as IList;
			// Values that are null or not an IList fail; for example, with minElements 1 an empty
			// list gives 0 >= 1 and fails.
			return list != null && list.Count >= minElements;
		}
	}
}
