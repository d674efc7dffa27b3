/*
 * Win32 service access flags requested when opening a service handle.
 */
using System;

namespace ValteMex.Administration.WindowsServices
{
    [Flags]
    internal enum ServiceAccessRights
    {
        ServiceQueryConfig = 1,
        ServiceChangeConfig = 2,
        ServiceStart = 16
    }
}
