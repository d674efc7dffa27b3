using System;
using SystemInterface.IO;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// A stream writer that the caller disposes once the entity is written.
    /// </summary>
    public interface IDisposableStreamWriter : IStreamWriter, IDisposable
    {
    }
}
