/*
 * Holds error message texts as const strings. Their values are copied into the calling assemblies
 * at build time, so changing a text means rebuilding those callers.
 */
namespace ValteMex.Administration.Contract.Exceptions
{
    public static class ExceptionErrorMessages
    {
        public const string FailedToLocatePackageFileFalcon_2_0_ErrorText = "Failed to locate package file.";

        public const string FailedToLocatePackageFile = "the failure during package file location";
    }
}
