using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>
    /// The main window's status bar: what the program is doing, a title and description of the
    /// current step, and its status; an empty text leaves its part blank.
    /// </summary>
    public class CustomStatusBar : StatusStrip
    {
        private readonly ToolStripStatusLabel _operation = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel _title = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel _description = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();

        public CustomStatusBar()
        {
            Items.AddRange(new ToolStripItem[] { _operation, _title, _description, _status });
        }

        public void UpdateState(string operation, string title, string description, string status)
        {
            _operation.Text = operation;
            _title.Text = title;
            _description.Text = description;
            _status.Text = status;
        }
    }
}
