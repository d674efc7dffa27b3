/*
 * Contract for a named icon rule with a file name and a value, which tests a node through IsValid.
 * It also declares an IconSize enum of its own, separate from the Helpers one.
 */
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.IconsLayout.Contracts
{
    public interface IIconRule
    {
        string Name { get; }
        string FileName { get; set; }
        string Value { get; set; }
        bool IsValid(NodeData nodeData);
    }

    public enum IconSize
    {
        Small = 0,
        Medium = 1,
        Large = 2
    }
}
