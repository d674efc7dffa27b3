using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> The default polling intervals that discovery gives the objects it imports (GetSettingsPollingIntervals). </summary>
	[DataContract(Name = "Intervals", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class Intervals
	{
	}
}
