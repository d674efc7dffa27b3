/*
 * Describes one suggested update. It holds id, name, version and display version as strings, plus
 * selection, mandatory and dependency flags. It also holds release notes text, the highest
 * available version, the maintenance modification and the release stage.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    public sealed class SuggestedApplicableUpdate
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string DisplayVersion { get; set; }
        public bool IsSelected { get; set; }
        public bool IsRequiredByProductDependencies { get; set; }
        public bool Mandatory { get; set; }
        public string ReleaseNotes { get; set; }
        public string HighestAvailableVersion { get; set; }
        public MaintenanceVersionModification MaintenanceVersionModification { get; set; }
        public ProductStage Stage { get; set; }
    }
}
