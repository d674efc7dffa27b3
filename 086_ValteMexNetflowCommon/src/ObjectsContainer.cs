/*
 * Stores one object per Type key and returns it cast to the requested type. A lookup throws when
 * nothing was inserted under exactly that type.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common
{
    public class ObjectsContainer
    {
        public T GetObject<T>()
        {
            if (_objects.ContainsKey(typeof(T)))
            {
                return (T)_objects[typeof (T)];    
            }
            throw new Exception(String.Format("Requeste object of type {0} was not contained in container", typeof(T)));
            
        }

        public void InsertObject(Type interfaceType, object objectToStore)
        {
            interfaceType.IsAssignableFrom(objectToStore.GetType());
            // Dictionary.Add throws on a second insert for the same type, so each type holds at
            // most one object.
            _objects.Add(interfaceType, objectToStore);
        }

        private Dictionary<Type, object> _objects = new Dictionary<Type, object>();
    }
}
