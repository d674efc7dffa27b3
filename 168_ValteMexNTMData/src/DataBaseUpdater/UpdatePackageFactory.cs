/*
 * Builds update packages by type. Only DefaultDataBaseUpdatePackage is known, and any other T
 * throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Common.UpdateScheme;

namespace ValteMex.NTM.Data.DataBaseUpdater
{
    public class UpdatePackageFactory
    {
        public T GetDataBaseUpdatePackage<T>(ConnectionProviderBase connectionProvider, IDictionary<string, object> parameters)
            where T: class, IUpdatePackage
        {
            if (typeof(T) == typeof(DefaultDataBaseUpdatePackage))
            {
                // Both version values must be strings in System.Version form, for example 1.2.0. A
                // missing key, a null value or a null connection throws ArgumentException, a
                // non-string value throws InvalidCastException, and a malformed one throws from
                // the Version constructor.
                if (connectionProvider != null &&
                    parameters.ContainsKey("FromVersion") && parameters["FromVersion"] != null &&
                    parameters.ContainsKey("ToVersion") && parameters["ToVersion"] != null)
                {
                    return new DefaultDataBaseUpdatePackage(connectionProvider,
                        new Version((string) parameters["FromVersion"]),
                        new Version((string) parameters["ToVersion"])) as T;
                }

                throw new ArgumentException("Bad input parameters.");
            }

            throw new ArgumentException("Unknown type of update package.");
        }
    }
}
