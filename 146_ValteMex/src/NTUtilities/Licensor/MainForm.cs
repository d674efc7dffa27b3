/*
 * Displays the license handed in by Program as RTF inside a fixed, always-on-top dialog under a
 * banner. The constructor builds the controls and then the text, and the Close button ends the
 * application.
 */
using System;
using System.Text;
using System.Windows.Forms;
using NTUtilities.Licensing.Common;
using ValteMex.Licensing.Framework;

namespace ValteMex.NTUtilities.Licensor
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// _lic must be set before InitLicenseDetails reads it, and that call must follow
    /// InitializeComponent, which creates licenseDetails.
    /// </summary>
    public MainForm(IProductLicense lic)
    {
      _lic = lic;
      InitializeComponent();
      InitLicenseDetails();

      TopMost = true;
      Text = BuildInfo.ApplicationName;
    }

    private void logoborder_Paint(object sender, PaintEventArgs e)
    {
      ControlPaint.DrawBorder3D(e.Graphics, logoborder.ClientRectangle, Border3DStyle.Etched,
                                Border3DSide.Top | Border3DSide.Bottom);
    }

    /// <summary>
    /// The border is anchored left and right, so invalidating it on resize redraws its etched top
    /// and bottom lines across the new width.
    /// </summary>
    private void logoborder_Resize(object sender, EventArgs e)
    {
      logoborder.Invalidate();
    }

    /// <summary>
    /// The "{\rtf1 " opener and the closing brace wrap all entries so the Rtf setter accepts them.
    /// A null license yields a fallback block whose type is "Unknown".
    /// </summary>
    protected void InitLicenseDetails()
    {
      var sb = new StringBuilder();
      sb.Append("{\\rtf1 ");
      // licensing
      if (_lic == null)
      {
        // Not licensed, or licensed for a newer version
        AddTextValue(sb, string.Format("{0} v{1}", BuildInfo.ApplicationName, LicenseInfo.VersionDisplayString), null);
        AddTextValue(sb, null, null);
        AddTextValue(sb, "License Type:", "Unknown");
        AddTextValue(sb, null, "\t(The license could not be loaded)");
      }
      else
      {
        AddTextValue(sb, _lic.DisplayName, null);
        AddTextValue(sb, null, null);
        AddTextValue(sb, "License Type:", _lic.LicenseType.ToString());
        if (!String.IsNullOrEmpty(_lic.ActivationKey))
        {
          AddTextValue(sb, "Activation Key:", _lic.ActivationKey);
        }
        // Only the three time-limited license types show days left.
        if (_lic.LicenseType == LicenseType.Subscription || _lic.LicenseType == LicenseType.Evaluation ||
            _lic.LicenseType == LicenseType.Temporary)
        {
          AddTextValue(sb, "Days Left:", _lic.ExpirationDaysLeft.ToString());
        }
      }      
      sb.Append("}");

      licenseDetails.Rtf = sb.ToString();
    }

    /// <summary>
    /// Each call adds one paragraph made of a bold name, a tab, the value and \par. Empty parts are
    /// skipped, so (null, null) gives a blank line.
    /// </summary>
    protected void AddTextValue(StringBuilder sb, string name, string value)
    {
      if (!String.IsNullOrEmpty(name))
      {
        sb.Append(@"\b " + name + @"\b0 ");
      }
      if (!String.IsNullOrEmpty(value))
        sb.Append("\t" + value);
      sb.Append(@" \par");
    }

    private void restart_click(object sender, EventArgs e)
    {
    }

    private void close_Click(object sender, EventArgs e)
    {
      Application.Exit();
    }

    private void ShowError(string caption, Exception ex)
    {
      MessageBox.Show(this,
          "There was an error restarting the services." + Environment.NewLine + Environment.NewLine + ex.Message,
          caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

    }
  }
}
