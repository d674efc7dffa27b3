/*
 * Creates an instance of a runtime Type and returns it as reference type T.
 */
using System;

namespace ValteMex.Administration.Common.Options
{
    public interface IObjectActivator
    {
        T CreateInstance<T>(Type type) where T : class;
    }
}
