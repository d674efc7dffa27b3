/*
 * Dialog that asks whether to print the full map or only the current viewport, and whether to add
 * a report, then prints or previews the map. PrintHelper builds the print document from the map
 * data and drawing document given to the constructor, and choosing the current view clips it to
 * the viewport bounds. The report option is disabled while the current view is selected.
 */
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Logging;
using System;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
	public partial class PrintForm : Form
	{
		private readonly MapData mapData;
		private readonly Log log = new Log("PrintLogger");
		private readonly NDrawingView drawingView;
		private readonly NDrawingDocument drawingDocument;
		private readonly bool printWithPreview;

		public PrintForm(MapData data, NDrawingView view, NDrawingDocument document, bool preview)
		{
			InitializeComponent();
			Icon = System.Drawing.Icon.FromHandle(Resources.print.GetHicon());
			mapData = data;
			drawingView = view;
			drawingDocument = document;
			printWithPreview = preview;
		}

		private void BttnOkClick(object sender, EventArgs e)
		{
			try
			{
				var printDocument = PrintHelper.PreparePrintDocument(mapData, drawingDocument, chckBxReport.Checked && chckBxReport.Enabled);
				if (rdCurrent.Checked)
					printDocument.Bounds = drawingView.Viewport.Bounds;

				if (!printWithPreview)
					PrintHelper.Print(true, printDocument);
				else
					PrintHelper.ShowPrintPreview(printDocument);
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Can't create Print Document: {0}", ex);
			}
			// Errors are only logged, so the dialog returns OK even when printing failed.
			DialogResult = DialogResult.OK;
		}

		private void RdCurrentCheckedChanged(object sender, EventArgs e)
		{
			chckBxReport.Enabled = !rdCurrent.Checked;
		}
	}
}
