/*
 * Groups the three serialized sidebar state objects. None is created here, so each is null until
 * assigned, including in the SidebarState that MapData creates.
 */
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class SidebarState
    {
        [DataMember]
        public NetworkTreeViewState NetworkTreeViewState { get; set; }

        [DataMember]
        public NodeDisplayOptionsState NodeDisplayOptionsState { get; set; }

        [DataMember]
        public EdgeDisplayOptionsState EdgeDisplayOptionsState { get; set; }
    }
}
