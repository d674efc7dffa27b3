/*
 * Holds string keys for named dependency registrations that pick the VeloCloud HTTP client factory
 * and the communication diagnostics.
 */
namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.IoC
{
    public static class BindingConstants
    {
        public const string NamedDependency_VeloCloudHttpClientFactory = "VeloCloudHttpClientFactory";
        public const string NamedDependency_VeloCloudCommunicationDiagnostics = "VeloCloudCommunicationDiagnostics";
    }
}
