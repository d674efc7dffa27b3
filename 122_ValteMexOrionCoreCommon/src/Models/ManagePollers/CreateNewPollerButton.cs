/*
 * Toolbar button that adds a URL to the inherited ToolbarButton fields.
 */
namespace ValteMex.Orion.Core.Common.Models.ManagePollers
{
    public class CreateNewPollerButton : ToolbarButton
    {
        public string Url { get; set; }
    }
}
