/*
 * Lists three actions for unregistered resolutions: attempt resolve, fail, or generics only.
 */
namespace TinyIoC
{
    internal enum UnregisteredResolutionActions
    {
        AttemptResolve,

        Fail,

        GenericsOnly
    }
}
