/*
 * Runs the bindings, authentication and SSL validators, in that order, over one pool's collected
 * settings. It yields the failure result of each validator that does not succeed. Because Run is
 * an iterator, nothing executes until the caller enumerates it, and every validator sees the same
 * collection.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators;
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
    internal sealed class WebsiteSettingsCollectionValidationRunner
    {
        public IReadOnlyList<IWebsiteSettingsCollectionValidator> Validators { get; } = new List<IWebsiteSettingsCollectionValidator>
        {
            new BindingsValidator(),
            new AuthenticationValidator(),
            new SslSettingsValidator()
        }.AsReadOnly();

        public IEnumerable<IDiagnosticResult> Run(WebsiteSettingsCollection settingsCollection, string poolName)
        {
            foreach (var validator in Validators)
            {
                var result = validator.Validate(settingsCollection, poolName);
                if (!result.IsSuccess)
                {
                    yield return result.FailureResult;
                }
            }
        }
    }
}
