using System.Windows.Controls;

namespace ValteMex.Orion.ActiveDiagnostics.View
{
	public partial class IndividualTestsView : UserControl
	{
		public IndividualTestsView()
		{
			// Only loads the XAML layout; no logic lives here.
			InitializeComponent();
		}
	}
}
