/*
 * Code-behind for the main window; the constructor loads its XAML content.
 */
using System.Windows;

namespace ValteMex.Orion.ActiveDiagnostics.View
{
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();
		}
	}
}
