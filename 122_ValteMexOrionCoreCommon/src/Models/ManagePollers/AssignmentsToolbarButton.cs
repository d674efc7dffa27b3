/*
 * Toolbar button that adds a handler method name to the inherited ToolbarButton fields.
 */
namespace ValteMex.Orion.Core.Common.Models.ManagePollers
{
    public class AssignmentsToolbarButton: ToolbarButton
    {
        public string HandlerMethod { get; set; }
    }
}
