/*
 * Categories of automatic dependency, with explicit values Network 0 and Application 1.
 */
namespace ValteMex.Topology.Common.Models.Enums
{
    public enum AutoDependencyCategory
    {
        Network = 0,
        Application = 1
    }
}
