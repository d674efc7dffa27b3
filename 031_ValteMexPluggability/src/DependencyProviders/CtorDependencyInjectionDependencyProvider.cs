/*
 * Lists the types a type depends on through its constructors, and supplies the dependency edges
 * for the graph of constructor-injected types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ValteMex.Pluggability.DependencyProviders
{
    public class CtorDependencyInjectionDependencyProvider : DependencyProvider<Type>
    {
        protected override IEnumerable<Type> FindChildren(Type type)
        {
            return FindCtorParameterChildren(type);
        }

        public static IEnumerable<Type> FindCtorParameterChildren(Type type)
        {
            // GetConstructors returns only public instance constructors, and types from each of
            // them are yielded, so a type shared by two constructors appears twice.
            var constructors = type.GetConstructors();
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                foreach (var parameter in parameters)
                {
                    var paramType = parameter.ParameterType;
                    yield return paramType;
                    if (paramType.IsGenericType)
                    {
                        var genericTypes = paramType.GetGenericArguments();
                        foreach (var genericType in genericTypes)
                        {
                            // Skips the type itself among generic arguments, so Foo(ILogger<Foo>)
                            // yields ILogger<Foo> but not Foo; only one level of generic arguments
                            // is inspected.
                            if (genericType == type)
                                continue;
                            yield return genericType;
                        }
                    }
                }
            }
        }
    }
}
