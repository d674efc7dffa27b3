/*
 * Kinds of objects that diagnostics can target. Only Node is mapped to the "Orion.Nodes" entity.
 */
namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    public enum DiagnosticsObjectType
    {
        Unknown,
        MainPoller,
        AdditionalPoller,
        AdditionalWebsite,
        FreePoller,
        [SwisEntity("Orion.Nodes")]
        Node
    }
}
