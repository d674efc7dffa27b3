using System.Runtime.CompilerServices;

// 070 registers SwAdminProxyFactoryWrapper under the internal IAdminServiceManagerProxyFactoryWrapper.
[assembly: InternalsVisibleTo("ValteMex.Administration")]
