using System;
using System.ServiceModel.Channels;

using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	/// <summary>
	/// The overloads without a Binding take the transfer mode from settings unless one is passed
	/// in.
	/// </summary>
	public interface ICoreBusinessLayerProxyCreator
    {
        /// Obsolete since Core 2018.2, expected to be removed with Core 2020.2, as it always uses usage of net.tcp connection for all types of CoreBusinessLayers (local, remote)
        /// Local CoreBusinessLayer does not have to use network nor pass objects by value (heavyweight serialization), there is no such requirement now, so Net Pipe can be used,
        /// that is also faster than net.tcp. Using net.tcp leads to common problems with SSL certificates (access denied errors), because SSL certificates are not installed always
        /// on correct location and there is no informative message. Refining of problem then takes long time as there is no trace if the error is raised by .Net internal error or
        /// some our error, and developers have to debug the issue.
        /// 
        /// Developers should use either set of methods that allow only transfer mode parameter, this respects local-remote and individual engine transfer mode settings which are respected
        /// OR the new set of methods with engineId and transferMode (and optionaly fallbackToAny) parameters, that gets transfer mode from settings too,
        /// but allows explicit management of engines to work with and also send timeout for engines individually. Creating CBL this way is recommended too.
		[Obsolete("Using custom binding always leads to usage of net.tcp network connection, even for BL of local engine. Obsolete since Core 2018.2, expected to be removed in Core 2020.2",
                  true)]
        ICoreBusinessLayer Create(Binding binding, HandleBusinessLayerException exceptionDelegate);

        /// <summary>
        /// The transfer mode comes from local or remote and per-engine settings.
        /// </summary>
        ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate);
        ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, TransferModeEnum transferMode);

        ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId);
        /// <summary>
        /// fallbackToAny allows another engine to be used when engineId cannot be.
        /// </summary>
        ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny);
        ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny,
                                  TransferModeEnum transferMode);
    }
}
