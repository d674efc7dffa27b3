/*
 * Declares an OWIN startup contract that configures an IAppBuilder and returns the application as
 * the standard OWIN environment-to-Task delegate.
 */
namespace ValteMex.Administration.OWIN
{
    using Owin;
    using System.Threading.Tasks;

    internal interface IOWINStartup
    {
        void Configuration(IAppBuilder app);
        System.Func<System.Collections.Generic.IDictionary<string, object>, Task> GetAppBuilder();
    }
}
