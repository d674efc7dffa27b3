using System;
using System.ComponentModel.Design;

namespace ValteMex.Data
{
    /// <summary>
    /// Resolves services either by generic type or by a Type object.
    /// </summary>
    public interface IServiceHost
    {
        SType GetService<SType>() where SType : class;
        object GetService(Type type);
    }
}
