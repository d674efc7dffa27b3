/*
 * Maps a TransferModeEnum value to the WCF Binding used for that transfer mode.
 */
using System.ServiceModel.Channels;

using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	public interface ICoreBusinessLayerBindingProvider
	{
		Binding GetBindingForTransferMode(TransferModeEnum transferMode);
	}
}
