/*
 * Sets ProductStage to the Rc stage name when the shared administration settings mark an RC stage;
 * in any other case it adds no values.
 */
using ValteMex.ReleaseManagement.Model;
using AdministrationSettings = ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings;

namespace ValteMex.Administration.Common.Options
{
    public class CentralizedOptions : OptionsProviderBase
    {
        public CentralizedOptions()
        {
            if (AdministrationSettings.Instance.RcStage)
            {
                this.Values["ProductStage"] = ProductStage.Rc.ToString();
            }
        }
    }
}
