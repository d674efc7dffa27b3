/*
 * Runs the splash form as a modal dialog. When the splash begins closing, it is hidden and the
 * optional follow-up form is shown modally. That dialog runs inside the closing handler, so Run
 * returns only after both forms close.
 */
using System;
using System.Windows.Forms;

namespace ValteMex.Licensing.Gen4.UI
{
    internal class SplashContext
    {
        private readonly Form splashForm;
        public wizardForm appForm;

        public SplashContext(Form splashForm, wizardForm appForm = null)
        {
            this.splashForm = splashForm ?? throw new ArgumentNullException(nameof(splashForm));
            this.splashForm.FormClosing += this.MainForm_FormClosing;
            this.appForm = appForm;
        }

        public void Run()
        {
            this.splashForm.ShowDialog();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sender == this.splashForm)
            {
                this.splashForm.Visible = false;
            }
            this.appForm?.ShowDialog();
        }
    }
}
