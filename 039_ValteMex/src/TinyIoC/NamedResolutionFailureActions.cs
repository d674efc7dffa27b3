/*
 * Lists two actions when a named resolution fails: attempt unnamed resolution, or fail.
 */
namespace TinyIoC
{
    internal enum NamedResolutionFailureActions
    {
        AttemptUnnamedResolution,

        Fail
    }
}
