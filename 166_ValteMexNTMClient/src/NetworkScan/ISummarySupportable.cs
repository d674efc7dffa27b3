using System.Collections.Generic;
using System.Windows.Forms;
using ValteMex.NTM.MapModel.DiscoveryNetwork;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// A wizard scene that contributes rows to the summary table.
    /// </summary>
    public interface ISummarySupportable
    {
        /// <summary>
        /// Array of objects with sceneSettings for summary table.
        /// </summary>
        List<Control[]> GetSummaryControls(DiscoverySettingsWizardAdapter data);

        /// <summary>
        /// Column count of each row returned by GetSummaryControls.
        /// </summary>
        int ColumnCount { get; }
    }
}
