/*
 * Three read-only on/off switches for guide features.
 */
namespace ValteMex.Orion.Core.Common.Settings
{
	public interface IPendoSettings
	{
		bool UpdateGuides { get; }

		bool FeatureGuides { get; }

		bool ResourceCenterGuide { get; }
	}
}
