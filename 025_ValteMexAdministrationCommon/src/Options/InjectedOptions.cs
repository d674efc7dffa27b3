/*
 * Reads command-line option values embedded as a payload inside an installer executable and
 * exposes them as this provider's Values. The public constructor supplies the default payload
 * reader, while the internal one accepts any reader. Construction first checks the path, then
 * opens the file read-only, checks for a payload signature, and reads command lines from the same
 * stream only when that signature is found.
 */
using System;
using System.IO;
using ValteMex.Payload;
using IInstallerPayloadReader = ValteMex.Payload.IInstallerPayloadReader;

namespace ValteMex.Administration.Common.Options
{
    public class InjectedOptions : OptionsProviderBase
    {
        
        private readonly Administration.Utils.Logger.ValteMexLogAdapter log = new Administration.Utils.Logger.ValteMexLogAdapter(typeof(InjectedOptions));

        public InjectedOptions(string nsisInstallerPath)
            : this(nsisInstallerPath, new InstallerPayloadReader())
        {
        }

        internal InjectedOptions(string nsisInstallerPath, IInstallerPayloadReader payloadReader)
        {
            // An empty or whitespace path leaves Values untouched and raises no error, so no file
            // is opened.
            if (string.IsNullOrWhiteSpace(nsisInstallerPath))
            {
                return;
            }

            if (!File.Exists(nsisInstallerPath))
            {
                // A missing path root means the drive itself is unreachable, so a
                // DirectoryNotFoundException is thrown instead of a FileNotFoundException. Both
                // are thrown before the try block and so reach the caller.
                if (!Directory.Exists(Path.GetPathRoot(nsisInstallerPath)))
                {
                    throw new DirectoryNotFoundException($"NSIS Path does not exist \"{nsisInstallerPath}\". " + 
                                                         Environment.NewLine + 
                                                         "Cannot run the installer from a mapped drive. " +
                                                         Environment.NewLine + 
                                                         "Copy the file to a local drive and run the installer again.");
                }

                throw new FileNotFoundException($"NSIS File does not exist \"{nsisInstallerPath}\"");
            }
            try
            {
                // FileShare.Read lets other processes keep reading the installer while it is open
                // here.
                using (var nsisFileStream = File.Open(nsisInstallerPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Constructors cannot await, so the asynchronous reader calls are blocked on
                    // with Result.
                    var hasOptionsStoredInStream = payloadReader.PayloadSignatureExistsAsync(nsisFileStream).Result;
                    if (!hasOptionsStoredInStream)
                    {
                        log.Warn($"File '{nsisInstallerPath}' does not contain any options");
                        return;
                    }

                    Values = payloadReader.ReadCommandLinesAsync(nsisFileStream).Result;

                    log.Info($"Found {Values.Count} options");
                }
            }
            catch (Exception e)
            {
                // Any failure while opening or reading is logged and swallowed, so Values stays as
                // it was before the read.
                log.Error("Read failed", e);
            }
        }
    }
}
