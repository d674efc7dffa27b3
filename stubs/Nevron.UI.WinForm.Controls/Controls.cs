// Stands in for Nevron UI (Nevron.UI.WinForm.Controls): the skin manager, which the program turns off.
namespace Nevron.UI.WinForm.Controls
{
    public class NSkinManager
    {
        public static readonly NSkinManager Instance = new NSkinManager();

        public bool Enabled { get; set; }
    }
}
