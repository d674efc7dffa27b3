/*
 * Creates a proxy of any type T from an address string and a WCF Binding.
 */
using System.ServiceModel.Channels;

namespace ValteMex.Administration.Contract.WCF
{
    public interface IProxyFactory
    {
        T CreateProxy<T>(string address, Binding binding);
    }
}
