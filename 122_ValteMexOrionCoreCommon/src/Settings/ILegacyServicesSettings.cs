/*
 * Read-only flags saying whether each of two legacy services is disabled.
 */
namespace ValteMex.Orion.Core.Common.Settings
{
    public interface ILegacyServicesSettings
    {
        bool LegacySysLogServiceDisabled { get; }

        bool LegacyTrapServiceDisabled { get; }

    }
}
