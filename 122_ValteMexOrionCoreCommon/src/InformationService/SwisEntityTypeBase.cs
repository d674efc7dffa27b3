/*
 * Classifies an entity's base type into a small enum; Parse maps full base type names to it with
 * an exact, case-sensitive string match.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
	public enum SwisEntityTypeBase
	{
		Unknown = 0,
		ManagedEntity = 1,
		StatisticsEntity = 2,
		CustomPropertiesEntity = 3
	}

	public class SwisEntityTypeBaseUtil
	{
		/// <summary>
		/// Parse string value of specified entity type to strong type <see cref="SwisEntityTypeBase"/>
		/// </summary>
		public static SwisEntityTypeBase Parse(string typeFullName)
		{
			switch(typeFullName)
			{
				case "System.ManagedEntity":
					return SwisEntityTypeBase.ManagedEntity;
				case "System.StatisticsEntity":
					return SwisEntityTypeBase.StatisticsEntity;
				case "System.CustomPropertiesEntity":
					return SwisEntityTypeBase.CustomPropertiesEntity;
				// Any other name, including null, gives Unknown (0).
				default:
					return SwisEntityTypeBase.Unknown;
			}
		}
	}
}
