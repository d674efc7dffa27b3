/*
 * Sends a request asynchronously and returns a result wrapping a reference-type payload.
 */
using System.Threading.Tasks;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
	public interface ICommunication
	{
		Task<Result<TResultType>> RequestAsync<TResultType>(Request request) where TResultType : class;
	}
}
