/*
 * Result of a run request; Success, the first member, is the default.
 */
namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    public enum RunStatus
    {
        Success,
        ServerNotFound,
        ServerError
    }
}
