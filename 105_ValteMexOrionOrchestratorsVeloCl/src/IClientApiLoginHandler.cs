/*
 * Declares one asynchronous call that makes sure a login session exists.
 */
using System.Threading.Tasks;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public interface IClientApiLoginHandler
    {
        Task EnsureLoggedIn();
    }
}
