using System;
using System.IO;
using ValteMex.SharedCommunication.Contracts.Utils;

namespace ValteMex.SharedCommunication.Utils
{
    /// <summary>
    /// Machine-wide objects live in the common application data folder; a process that cannot
    /// write there keeps its objects in its own user's folder.
    /// </summary>
    public class KernelObjectsPrivilegesChecker : IKernelObjectsPrivilegesChecker
    {
        public static readonly string GlobalDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "SharedCommunication");

        public static readonly string LocalDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValteMex", "SharedCommunication");

        public bool CanCreateGlobalObjects()
        {
            try
            {
                Directory.CreateDirectory(GlobalDirectory);
                var probe = Path.Combine(GlobalDirectory, Guid.NewGuid().ToString("N"));
                File.WriteAllBytes(probe, new byte[0]);
                File.Delete(probe);
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
