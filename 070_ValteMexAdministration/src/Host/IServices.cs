/*
 * Disposable host services that start normally, start in process as a service, or start in process
 * and return an OWIN-style application function.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValteMex.Administration.Host
{
    internal interface IServices : IDisposable
    {
        void Start();
        
        Func<IDictionary<string, object>, Task> StartInProcess();

        void StartInProcessAsService();
    }
}
