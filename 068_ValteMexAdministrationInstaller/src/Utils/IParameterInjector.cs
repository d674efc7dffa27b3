/*
 * Contract for writing key-value parameters into the installer at a source path and saving the
 * result to a destination path.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IParameterInjector
    {
        void InjectParamatersToInstallerAndSave(string sourcePath, string destinationPath,
            Dictionary<string, string> paramsToInject);
    }
}
