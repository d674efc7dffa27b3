/*
 * A disposable admin plugin that begins its work through Start.
 */
using System;

namespace ValteMex.Administration.Host
{
    internal interface IAdminPlugin : IDisposable
    {
        void Start();
    }
}
