/*
 * Answers whether a module is installed by querying the Orion.InstalledModule entity, opening a
 * new system connection on every call.
 */
using System;
using ValteMex.InformationService.InformationServiceClient;

namespace ValteMex.Orion.Core.Common.ModuleManager
{
    class SwisModuleManager : IModuleManager
    {
        public bool IsThereModule(string moduleName)
        {
            return CheckModuleExistence(moduleName);
        }

        private static bool CheckModuleExistence(String moduleName)
        {      
            using (var informationServiceConnection = InformationServiceConnectionProvider.CreateSystemConnectionToMainHostV3())
            {
                using (var cmd = new InformationServiceCommand(
                    "SELECT Name FROM Orion.InstalledModule WHERE IsExpired = false AND Name LIKE @moduleName", informationServiceConnection))
                {
                    // A null name is sent as an empty string. The value is matched with LIKE, so
                    // any wildcard characters in it act as patterns.
                    cmd.Parameters.AddWithValue("moduleName", moduleName ?? string.Empty);
                    object result = cmd.ExecuteScalar();
                    // ExecuteScalar returns the first column of the first row, so when no
                    // non-expired row matches, the result is null and the method returns false.
                    return result != null && result != DBNull.Value;
                }
            }
        }
    }
}
