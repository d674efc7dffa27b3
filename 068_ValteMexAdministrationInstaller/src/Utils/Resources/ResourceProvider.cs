/*
 * Looks up a string resource by name; ResourceManager.GetString returns null when no resource has
 * that name.
 */
namespace ValteMex.Administration.Installer.Utils.Resources
{
    using ValteMex.Administration.Installer.Properties;

    public class ResourceProvider : IResourceProvider
    {
        public string GetStringOrNull(string resourceName)
        {
            return Resources.ResourceManager.GetString(resourceName);
        }
    }
}
