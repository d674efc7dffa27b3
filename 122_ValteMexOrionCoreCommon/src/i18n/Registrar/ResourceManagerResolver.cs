/*
 * Adapts a ResourceManager to IResourceStringResolver by passing each key straight to GetString,
 * which looks it up for the current UI culture.
 */
using System.Resources;

namespace ValteMex.Orion.Core.Common.i18n.Registrar
{
    public class ResourceManagerResolver : IResourceStringResolver
    {
        readonly ResourceManager _resourceManager;

        public ResourceManagerResolver(ResourceManager mgr)
        {
            _resourceManager = mgr;
        }

        public string GetResourceString(string ResourceKey)
        {
            return _resourceManager.GetString(ResourceKey);
        }
    }
}
