/*
 * Joins a session type and stage into one key, type first, e.g. "Type|Stage" with the default
 * separator.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.DataProviders.Extensions
{
    internal static class InstallationSessionTypeStageExtensions
    {
        public static string CombineWithType(this InstallationSessionStage stage, InstallationSessionType type, string separator = "|")
        {
            return $"{type}{separator}{stage}";
        }
    }
}
