using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// How the install and update state is calculated; Default installs new products and upgrades
    /// installed ones.
    /// </summary>
    public class InstallAndUpdateStateParameters
    {
        public static InstallAndUpdateStateParameters Default => new InstallAndUpdateStateParameters { UpdateMode = UpdateMode.InstallAndUpgrade };

        public UpdateMode UpdateMode { get; set; }
    }
}
