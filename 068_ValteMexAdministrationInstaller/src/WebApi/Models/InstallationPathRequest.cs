/*
 * Wraps a requested installation path string as a request body.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class InstallationPathRequest
    {
        public string Path { get; set; }
    }
}
