/*
 * Exposes one get-only flag that decides whether legacy rules migration runs.
 */
namespace ValteMex.Orion.LogMgmt.Common.Settings
{
    public interface IRulesMigrationSettings
    {
        bool PerformLegacyRulesMigration { get; }
    }
}
