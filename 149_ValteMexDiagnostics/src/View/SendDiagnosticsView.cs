using System.Windows;

namespace ValteMex.Diagnostics.View
{
    /// <summary>
    /// Stand-in for the upload dialog, whose XAML view is not in the tree: a window naming the
    /// diagnostics file to send.
    /// </summary>
    public class SendDiagnosticsView : Window
    {
        public SendDiagnosticsView(string fileName)
        {
            Title = Diags.Strings.Resources.Diagnostics_SendDiagnostics_Button;
            Content = fileName;
        }
    }
}
