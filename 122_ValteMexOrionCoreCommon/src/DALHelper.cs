/*
 * Sets each null public string property of an object to an empty string by reflection, using its
 * runtime type rather than T, and returns the same object.
 */
using System.Reflection;

namespace ValteMex.Orion.Core.Common
{
	public class DALHelper<T>
	{
		public T Initialize(T obj)
		{
			PropertyInfo[] properties = obj.GetType().GetProperties();
			for (int i = 0; i < properties.Length; i++)
			{
				PropertyInfo propertyInfo = properties[i];
				if (propertyInfo.PropertyType == typeof(string) && propertyInfo.GetValue(obj, null) == null)
				{
					propertyInfo.SetValue(obj, string.Empty, null);
				}
			}
			return obj;
		}
	}
}
