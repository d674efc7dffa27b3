using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// A custom property that the product defines in advance for a target entity
	/// (ICoreBusinessLayerCustomProperty.GetPredefinedCustomProperties).
	/// </summary>
	[Serializable]
	[DataContract(Name = "PredefinedCustomProperty", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class PredefinedCustomProperty
	{
	}
}
