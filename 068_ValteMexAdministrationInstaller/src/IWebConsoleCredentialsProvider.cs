/*
 * Contract that exposes web console credentials as a read-only property, with a separate method
 * that sets them from a Credentials value.
 */
#region

using ValteMex.Administration.Installer.WebApi.Models;
using ValteMex.Administration.Utils;

#endregion

namespace ValteMex.Administration.Installer
{
    public interface IWebConsoleCredentialsProvider
    {
        OrionWebConsoleCredentials OrionWebConsoleCredentials { get; }

        void SetOrionWebConsoleCredentials(Credentials credentials);
    }
}
