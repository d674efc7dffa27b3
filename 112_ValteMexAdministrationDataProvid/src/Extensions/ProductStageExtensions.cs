/*
 * Rewrites an endpoint for the configured product stage by replacing the text DEVELOPMENT in it:
 * Beta inserts the enum name as written, Rc inserts RC, and no stage or any other stage returns
 * the endpoint unchanged. For Rc, "api-DEVELOPMENT.host" becomes "api-RC.host"; the match is
 * case-sensitive, so "development" is left alone.
 */
using ValteMex.Administration.Common.Options;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders.Extensions
{
    public static class ProductStageExtensions
    {
        public static string AdjustEndpointBasedOnProductStage(this IOptions options, string endpoint)
        {
            if (options.ProductStage is null)
            {
                return endpoint;
            }

            string productStageInEndpoint = ProductStage.Development.ToString().ToUpperInvariant();
            switch (options.ProductStage)
            {
                case ProductStage.Beta:
                    return endpoint.Replace(productStageInEndpoint, options.ProductStage.Value.ToString());
                case ProductStage.Rc:
                    return endpoint.Replace(productStageInEndpoint, options.ProductStage.Value.ToString().ToUpperInvariant());
            }

            return endpoint;
        }
    }
}
