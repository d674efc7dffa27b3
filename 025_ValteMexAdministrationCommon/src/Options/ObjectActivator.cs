/*
 * Creates an instance of the given type through its parameterless constructor and casts it to T.
 */
using System;

namespace ValteMex.Administration.Common.Options
{
    public class ObjectActivator : IObjectActivator
    {
        public T CreateInstance<T>(Type type) where T : class
        {
            return (T)Activator.CreateInstance(type);
        }
    }
}
