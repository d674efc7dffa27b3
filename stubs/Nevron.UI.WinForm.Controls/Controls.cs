// Stands in for Nevron UI (Nevron.UI.WinForm.Controls): the skin manager, which the program turns
// off, and the UI manager's palette, whose colour scheme the program sets.
namespace Nevron.UI.WinForm.Controls
{
    public enum ColorScheme
    {
        Default
    }

    public class NSkinManager
    {
        public static readonly NSkinManager Instance = new NSkinManager();

        public bool Enabled { get; set; }
    }

    public class NPalette
    {
        public ColorScheme Scheme { get; set; }
    }

    public static class NUIManager
    {
        public static readonly NPalette Palette = new NPalette();
    }
}
