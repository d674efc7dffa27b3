/*
 * Contract for an item whose theme and top-left position can both be set.
 */
using ValteMex.NTM.Client.UserControls.ActiveButtons.Themes;

namespace ValteMex.NTM.Client.UserControls.ActiveButtons
{    
    internal interface IThemedItem
    {
        ITheme Theme { get; set; }        
        int Top { get; set; }
        int Left { get; set; }
    }
}
