/*
 * Wraps a single file path string as a message body.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class DestinationFilePath
    {
        public string Path { get; set; }
    }
}
