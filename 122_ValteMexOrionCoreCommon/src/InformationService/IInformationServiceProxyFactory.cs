/*
 * Opens Information Service proxy connections, either without arguments or for a given user name,
 * and is itself disposable.
 */
using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public interface IInformationServiceProxyFactory : IDisposable
	{
		IInformationServiceProxy2 CreateConnection();
		IInformationServiceProxy2 CreateConnection(string userName);
	}
}
