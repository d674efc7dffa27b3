/*
 * Carries one registry update entry and the program key name it was found under.
 */
namespace ValteMex.OrionImprovement.Client
{
    public class InstalledUpdate
    {
        public string ProgramName { get; set; }
        public string Name { get; set; }
        public string PackageName { get; set; }
        public string PackageVersion { get; set; }
    }
}
