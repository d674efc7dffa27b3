using System.ComponentModel;
using System.Windows.Forms;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
	partial class UserRegistration
	{
		private IContainer components;
		private LinkLabel privacyLinkLabel;
		private Label captionLabel;
		private Label provideEmailLabel;
		private PictureBox waitImageBox;
		private Label pleaseWaitLabel;
		private TableLayoutPanel pleaseWaitLayoutPanel;
		private UserDetailsControl userDetailsControl;
		private Label numberOfSeatsLabel;
		private ComboBox seatsCombo;
		private Panel customAmountPanel;
		private TextBox txtAmount;
		private Label activateCustomSeatsLabel;
		private Panel amountPanel;
	}
}
