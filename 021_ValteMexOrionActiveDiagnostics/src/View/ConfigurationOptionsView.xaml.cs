/*
 * Code-behind for a user control; the constructor loads its XAML content.
 */
using System.Windows.Controls;

namespace ValteMex.Orion.ActiveDiagnostics.View
{
	public partial class ConfigurationOptionsView : UserControl
	{
		public ConfigurationOptionsView()
		{
			InitializeComponent();
		}
	}
}
