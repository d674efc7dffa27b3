/*
 * A text box the user cannot edit, that shows an arrow cursor and hides the text caret whenever it
 * gains focus. An empty context menu replaces the default edit menu.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    public class ReadOnlyTextBox : TextBox
    {
        public ReadOnlyTextBox()
        {
            InitializeComponent();
        }

        private void TextBoxGotFocus(object sender, EventArgs args)
        {
            // Runs on every GotFocus, because the caret is hidden only for the current focus.
            HideCaret(Handle);
        }

        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        private void InitializeComponent()
        {
            components = new Container();

            ReadOnly = true;
            Cursor = Cursors.Arrow;

            GotFocus += TextBoxGotFocus;
            ContextMenu = new ContextMenu();
        }


    }
}
