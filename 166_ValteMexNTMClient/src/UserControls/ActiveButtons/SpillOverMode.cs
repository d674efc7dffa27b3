/*
 * What to do when items spill over: hide them or increase the size.
 */
namespace ValteMex.NTM.Client.UserControls.ActiveButtons
{
    internal enum SpillOverMode
    {
        Hide,
        IncreaseSize
    }
}
