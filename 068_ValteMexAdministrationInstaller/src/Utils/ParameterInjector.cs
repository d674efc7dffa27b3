/*
 * Copies an installer from sourcePath to destinationPath with extra parameters added by a reader
 * from InstallerPayloadWriter. All file access goes through the IFile abstraction.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Payload;
using System.Collections.Generic;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer.Utils
{
    public class ParameterInjector : IParameterInjector
    {
        private readonly IFile file;

        public ParameterInjector(IFile file)
        {
            this.file = file;
        }

        public void InjectParamatersToInstallerAndSave(string sourcePath, string destinationPath, Dictionary<string, string> paramsToInject)
        {
            using (var src = file.OpenRead(sourcePath))
            {
                // The reader gets autoClose: false, and the source stream is disposed by its own
                // enclosing using block.
                using (var injectedSrc = InstallerPayloadWriter.CreateStreamReader(src.StreamInstance, paramsToInject, autoClose: false))
                {
                    using (var dest = file.OpenWrite(destinationPath))
                    {
                        // Truncating is needed because opening for write keeps an existing file's
                        // length, so shorter output would otherwise leave old trailing bytes.
                        dest.StreamInstance.SetLength(0);
                        injectedSrc.CopyTo(dest.StreamInstance);
                    }
                }
            }
        }
    }
}
