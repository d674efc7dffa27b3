/*
 * Extends the SystemWrapper environment abstraction with GetFolderPath, which forwards straight to
 * Environment.GetFolderPath, so special-folder lookups can be replaced through the interface.
 */
using System;
using SystemWrapper;

namespace Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites
{
    public interface IExtendedEnvironment : SystemInterface.IEnvironment
    {
        string GetFolderPath(Environment.SpecialFolder folderId);
    }

    public class ExtendedEnvironmentWrap : EnvironmentWrap, IExtendedEnvironment
    {
        public string GetFolderPath(Environment.SpecialFolder folderId)
        {
            return Environment.GetFolderPath(folderId);
        }
    }
}
