// Part of the stand-in for the topology mapper's security library (see ManagedCredential.cs): the
// error of a call to the Windows credential store, with the store's Win32 error code.
using System.ComponentModel;

namespace ValteMex.NTM.Security.Credentials
{
    /// <summary>
    /// Win32 error codes of the credential store that callers tell apart.
    /// </summary>
    public enum CodeEnum
    {
        Win32NotFound = 1168
    }

    /// <summary>
    /// A failed call to the credential store; Code is the Win32 error it returned.
    /// </summary>
    public class CredentialsAPIException : Win32Exception
    {
        public CredentialsAPIException(int code)
            : base(code)
        {
        }

        public int Code
        {
            get { return NativeErrorCode; }
        }
    }
}
