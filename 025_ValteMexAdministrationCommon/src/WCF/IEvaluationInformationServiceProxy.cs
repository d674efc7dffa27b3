using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IEvaluationInformationService; dispose it to close the connection.
    /// </summary>
    public interface IEvaluationInformationServiceProxy : IEvaluationInformationService, IDisposable
    {
    }
}
