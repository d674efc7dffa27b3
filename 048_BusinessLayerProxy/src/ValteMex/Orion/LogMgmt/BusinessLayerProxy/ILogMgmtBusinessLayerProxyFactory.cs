/*
 * Declares how callers get disposable proxies to the log management business layer service: by
 * default, for a given engine id, or for an engine id with a fallback flag.
 */
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.LogMgmt.Contract;

namespace ValteMex.Orion.LogMgmt.BusinessLayerProxy
{
    public interface ILogMgmtBusinessLayerProxyFactory
    {
        IApiProxy<ILogMgmtBusinessLayerService> Create();
        IApiProxy<ILogMgmtBusinessLayerService> Create(int engineId);
        IApiProxy<ILogMgmtBusinessLayerService> Create(int engineId, bool fallbackToDefault);
    }
}
