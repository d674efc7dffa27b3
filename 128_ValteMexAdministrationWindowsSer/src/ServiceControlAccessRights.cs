/*
 * Access mask requesting full rights when opening the Service Control Manager.
 */
using System;

namespace ValteMex.Administration.WindowsServices
{
    [Flags]
    internal enum ServiceControlAccessRights
    {
        ScManagerAllAccess = 0x000F003F
    }
}
