/*
 * Declares two generic ways to open a WCF ServiceHost around a singleton instance for a named
 * feature. One selects net.tcp by binding configuration name, the other by a boolean.
 */
namespace ValteMex.Administration.Utils.Helpers
{
    using global::System.ServiceModel;

    public interface IWcfHelper
    {
        ServiceHost OpenSecure<TService>(TService singletonInstance, string featureName, string netTcpBindingConfigName);
        ServiceHost OpenSecure<TService>(TService singletonInstance, string featureName, bool openNetTcp);
    }
}
