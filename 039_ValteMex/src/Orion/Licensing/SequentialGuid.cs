/*
 * Produces GUIDs from the Windows UuidCreateSequential function in rpcrt4.dll, and falls back to a
 * random Guid.NewGuid value whenever the native call returns a nonzero status.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Licensing
{
    [ExcludeFromCodeCoverage]
    public class SequentialGuid
    {
        private static class NativeMethods
        {
            [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "These are method names from the Windows header.")]
            [DllImport("rpcrt4.dll", SetLastError = true)]
            public static extern int UuidCreateSequential(out Guid guid);
        }

        public static Guid NewGuid()
        {
            Guid result;

            // A nonzero status discards the native output, so the results are sequential only
            // while the call returns 0.
            return NativeMethods.UuidCreateSequential(out result) == 0 ? result : Guid.NewGuid();
        }
    }
}
