/*
 * Internal contract, visible only inside this assembly, that creates an admin service manager
 * proxy for a remote machine.
 */
namespace ValteMex.Administration.Contract.WCF
{
    internal interface IAdminServiceManagerProxyFactoryWrapper
    {
        IAdminServiceManagerServiceProxy CreateAdminServiceManagerProxy(string remoteMachine);
    }
}
