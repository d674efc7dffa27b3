namespace ValteMex.NTM.Client
{
    /// <summary>
    /// The modal progress window that runs its Action off the UI thread while a marquee bar
    /// moves; the Action closes it.
    /// </summary>
    public class ProgressDialog : WaitDialog
    {
    }
}
