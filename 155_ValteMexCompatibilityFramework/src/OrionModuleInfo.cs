/*
 * Plain holder for a module name and its short and full version strings, as public fields.
 */
namespace ValteMex.Compatibility.Framework
{
    public class OrionModuleInfo
    {
        public string ModuleName;
        public string Version;
        public string FullVersion;

        public OrionModuleInfo()
        {
        }
    }
}
