/*
 * Name and namespace pair that both writer and reader use to locate the engine identity header.
 */
namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public static class EngineIdentityHeader
    {
        public static readonly string Namespace = "http://schemas.vendor.example/2008/Core";
        public static readonly string Name = "EngineIdentity";
    }
}
