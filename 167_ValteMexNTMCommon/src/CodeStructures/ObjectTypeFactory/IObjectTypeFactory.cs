/*
 * Declare the two layers of identifier-based type lookup: a factory that resolves and instantiates
 * types by string identifier, and a provider that supplies those types.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory
{
    public interface IObjectTypeFactory
    {
        object CreateObjectInstance(string typeIdentifier);
        Type GetObjectTypeByName(string typeIdentifier);
        IEnumerable<Type> GetObjectTypes();
    }



    public interface IObjectTypeProvider
    {
        Type LookupType(string typeIdentifier);
        IEnumerable<Type> GetObjectTypes();
    }



}
