/*
 * Declares how callers obtain a context-aware cache, either for the current context or for a given
 * one, and the token source that expires cached entries together.
 */
using Microsoft.Extensions.Caching.Memory;
using ValteMex.Orion.Feature.Client.Context;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    public interface ICacheProvider
    {
        IMemoryCache GetCache();

        IMemoryCache GetCache(FeatureContext context);
    }

    public interface IExpirationTokenProvider : System.IDisposable
    {
        Microsoft.Extensions.Primitives.IChangeToken GetToken();

        void Expire();
    }
}
