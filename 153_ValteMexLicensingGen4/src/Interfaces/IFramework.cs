/*
 * IGen4Service adds disposal and a settable LastError to ILicensingGen3Webservice; the factory
 * returns a channel per proxy config, with reliableService and eatExceptions both defaulting to
 * true.
 */
using ValteMex.Licensing.Gen4.Larw;
using System;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    internal interface IGen4Service : ILicensingGen3Webservice, IDisposable
    { 
        Exception LastError { get; set; }
    }

    internal interface IGen4ServiceFactory : IDisposable
    {
        IGen4Service GetChannel(IProxyConfig config, bool reliableService = true, bool eatExceptions = true);
    }
}
