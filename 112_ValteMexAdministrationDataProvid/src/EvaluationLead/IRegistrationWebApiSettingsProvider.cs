/*
 * Exposes one read-only string holding the registration web API endpoint.
 */
namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public interface IRegistrationWebApiSettingsProvider
    {
        string RegistrationWebApiEndpoint { get; }
    }
}
