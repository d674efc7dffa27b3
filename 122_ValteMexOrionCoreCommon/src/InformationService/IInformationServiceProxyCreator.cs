/*
 * Supplies an IInformationServiceProxy2 connection through a single Create method.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
	public interface IInformationServiceProxyCreator
	{
		IInformationServiceProxy2 Create();
    }
}
