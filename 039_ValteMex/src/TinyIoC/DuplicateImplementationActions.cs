/*
 * Lists three actions for duplicate implementations: register single, register multiple, or fail.
 */
namespace TinyIoC
{
    internal enum DuplicateImplementationActions
    {
        RegisterSingle,

        RegisterMultiple,

        Fail
    }
}
