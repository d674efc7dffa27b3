/*
 * Carries EULA text; Content can be set only within this assembly.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class EulaResponse
    {
        public string Content { get; internal set; }
    }
}
