using System;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI
{
    /// <summary>
    /// Shows a splash form modally and, when it closes, shows appForm if one has been assigned by
    /// then.
    /// </summary>
    public class SplashContext
    {
        private readonly Form splashForm;

    	/// <summary>
    	/// Public so handlers can set or clear it while the splash is open; the value read at
    	/// closing time decides whether a wizard follows.
    	/// </summary>
    	public wizardForm appForm;

    	/// <summary>
		/// Initializes a new instance of the <see cref="SplashContext"/> class.
    	/// </summary>
    	/// <param name="splashForm">The splash form.</param>
    	/// <param name="appForm">The app form.</param>
		public SplashContext(Form splashForm, wizardForm appForm)
        {
            if (splashForm == null) throw new ArgumentNullException("splashForm");

            this.splashForm = splashForm;
            this.splashForm.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            this.appForm = appForm;
        }

    	public void Run()
        {
            splashForm.ShowDialog();
        }
        
    	/// <param name="sender">The sender.</param>
    	/// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
    	private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sender == splashForm)
            {
                // Hidden first so it does not stay on screen while the wizard's modal loop runs
                // inside this closing event.
                splashForm.Visible = false;
            }

            if (appForm != null)
            {
                appForm.ShowDialog();
            }
        }
    }
}
