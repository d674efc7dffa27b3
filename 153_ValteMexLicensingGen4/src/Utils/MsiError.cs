/*
 * Win32 error codes returned by the Windows Installer functions.
 */
namespace ValteMex.Licensing.Gen4.Utils 
{
    internal enum MsiError : int 
    {
        ERROR_BAD_CONFIGURATION = 1610,
        ERROR_ACCESS_DENIED = 5,
        ERROR_INVALID_PARAMETER = 87,
        ERROR_NO_MORE_ITEMS = 259,
        ERROR_SUCCESS = 0,
        /// <summary>
        /// Returned when a buffer is too small; the size argument then holds the length needed.
        /// </summary>
        ERROR_MORE_DATA = 234,
        ERROR_UNKNOWN_PRODUCT = 1605,
        ERROR_FUNCTION_FAILED = 1627,
        ERROR_UNKNOWN_PROPERTY = 1608,
        ERROR_NOT_ENOUGH_MEMORY = 8,
    }
}
