/*
 * Shows the license agreement. The constructor loads an RTF file from beside the running assembly
 * into the rich text box and reports success or failure as an OipClient event.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    public partial class LicenseAgreementPage : Page
    {
        public LicenseAgreementPage()
        {
            InitializeComponent();
            var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The path is built from the assembly's own folder, not the working directory, so the
            // file must sit next to the assembly.
            var eulaPath = Path.Combine(currentPath, "ValteMexGeneralEula.en.rtf");
            try
            {
                var contents = File.ReadAllBytes(eulaPath);
                // use a MemoryStream to read the bytes. Trying to load directly from the bytes 
                // will result in an invalid URI exception :-/
                // http://social.msdn.microsoft.com/Forums/en-GB/wpf/thread/70495a69-d9ea-47c9-9613-51dc13676549
                using (MemoryStream reader = new MemoryStream(contents))
                {
                    LicenseRichTextBox.Selection.Load(reader, DataFormats.Rtf);
                }
                OipClient.Instance.Event("Orion Bootstrapper Application", "LicenseAgreementPage", "Constructor called", true, 0L);
            }
            catch (Exception ex)
            {
                // On any failure, such as a missing file, the box shows the exception message in
                // place of the agreement, and the full exception text goes into an event sent with
                // false instead of true.
                LicenseRichTextBox.AppendText(ex.Message);
                OipClient.Instance.Event("Orion Bootstrapper Application", "LicenseAgreementPage",
                                         "Constructor called and failed to load EULA " + ex.ToString(), false, 0L);
            }
        }
    }
}
