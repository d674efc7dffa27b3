/*
 * Fixed name and namespace pair under which the engine identity header is written and found.
 */
namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    public static class EngineIdentityHeader
    {
        public static readonly string Namespace = "http://schemas.vendor.example/2008/Core";
        public static readonly string Name = "EngineIdentity";
    }
}
