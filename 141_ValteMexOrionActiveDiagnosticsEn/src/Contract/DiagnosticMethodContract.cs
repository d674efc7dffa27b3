/*
 * Wraps a reflected method in an object that is passed by reference across application domains,
 * exposing only the method's name and its declaring type's full name.
 */
using System;
using System.Reflection;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Contract
{
    public class DiagnosticMethodContract
        :
        MarshalByRefObject
    {
        internal DiagnosticMethodContract(MethodInfo method)
        {
            Name = method.Name;
            ClassName = method.DeclaringType.FullName;
        }

        public string Name { get; private set; }

        public string ClassName { get; private set; }
    }
}
