/*
 * Gives the operating system's Authenticated Users group modify rights on a license store file by
 * adding one allow rule to the file's existing access list.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal class FileUtility
    {
        internal static void SetStoreFilePrivileges(string fileName)
        {
            SetPrivilegesWindows(fileName);
        }


        private static void SetPrivilegesWindows(string fileName)
        {
            // Only the Access section is read, and the new rule uses no inheritance or propagation
            // flags because it targets a single file rather than a folder.
            var fInfo = new FileInfo(fileName);

            //get existing ACLs
            FileSecurity fSecurity = fInfo.GetAccessControl(AccessControlSections.Access);

            //add read/write (modify) access for any authenticated user of the OS
            FileSystemAccessRule accessRule = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                                                                       FileSystemRights.Modify,
                                                                       InheritanceFlags.None,
                                                                       PropagationFlags.None,
                                                                       AccessControlType.Allow);
            fSecurity.AddAccessRule(accessRule);

            //write back the updated ACLs
            fInfo = new FileInfo(fileName);
            fInfo.SetAccessControl(fSecurity);
        }
    }
}
