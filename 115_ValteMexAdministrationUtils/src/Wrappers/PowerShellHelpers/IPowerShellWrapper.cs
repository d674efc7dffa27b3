/*
 * Abstracts running PowerShell commands with arguments and inputs, and finding the disk image
 * behind a drive letter.
 */
using System.Collections;

namespace ValteMex.Administration.Utils.Wrappers.PowerShellHelpers
{
    public interface IPowerShellWrapper
    {
        string GetDiskImagePath(char driveLetter);

        T[] Invoke<T>(string command, IDictionary arguments, IEnumerable inputs = null);
    }
}
