/*
 * Holds details copied from one Windows Installer patch. State is the name of the patch-state
 * value, and ToString gives a one-line summary.
 */
namespace ValteMex.OrionImprovement.Client
{
    public class MsiPatch
    {
        public string DisplayName { get; set; }
        public string State { get; set; }
        public string PatchCode { get; set; }
        public bool Uninstallable { get; set; }

        public override string ToString()
        {
            return string.Format("DisplayName: {0}, State: {1}, PatchCode: {2}, Uninstallable: {3}", DisplayName, State, PatchCode, Uninstallable);
        }
    }
}
