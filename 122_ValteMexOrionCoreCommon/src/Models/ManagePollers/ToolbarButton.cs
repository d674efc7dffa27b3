/*
 * Abstract base holding the title, tooltip and ButtonCls shared by the toolbar button types
 * derived from it.
 */
namespace ValteMex.Orion.Core.Common.Models.ManagePollers
{
    public abstract class ToolbarButton
    {
        public string Title { get; set; }
        public string Tooltip { get; set; }
        public string ButtonCls { get; set; }
    }
}
