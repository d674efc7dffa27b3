using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ValteMex.NTM.Common.Helpers
{
    public static class RoleHelper
    {
        /// <summary>
        /// Gives every authenticated user of the machine read and write (modify) access to a map file,
        /// so that a map written by the job engine's account can be opened by the user.
        /// </summary>
        public static void readWriteAcess(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            FileSecurity security = fileInfo.GetAccessControl(AccessControlSections.Access);
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                FileSystemRights.Modify, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
            fileInfo.SetAccessControl(security);
        }
    }
}
