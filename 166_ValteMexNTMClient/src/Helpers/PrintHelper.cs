/*
 * Prints and previews Nevron drawing documents through NPrintManager, using one static
 * PageSettings that the preview and the page setup dialog replace and that printing reuses.
 * PreparePrintDocument builds a separate print copy while a modal progress dialog is shown.
 * RecreateDocument clones the active layer's shapes, turns hosted WinForms controls into
 * screenshot rectangles and moves an image background into a shape. When asked,
 * AttachReportToDocument loads a connections report from the map's SQLite database, draws a
 * caption and a grouped table below the drawing, and labels the matching map edges with the group
 * numbers. StopTimerHelper pauses a WinForms timer for the length of a using block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Extensions;
using Nevron.Diagram.Filters;
using Nevron.Diagram.Shapes;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Reports;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using PageSettings = System.Drawing.Printing.PageSettings;
using PrintManager = Nevron.Diagram.Extensions.NPrintManager;
using ValteMex.Net.ApplicationImprovementProgramLibrary;

namespace ValteMex.NTM.Client.Helpers
{
    public class PrintHelper
    {
        /// <summary>
        /// Shared by all calls for the life of the process; ShowPrintPreview and ShowPageSttings
        /// replace it and Print only reads it, so page changes made in the preview or the setup
        /// dialog carry over to later prints.
        /// </summary>
        private static PageSettings pageSettings = new PageSettings();
        private static Log log = new Log("PrintHelperLogger");

        /// <summary>
        /// Prints with the shared page settings, scaling the drawing onto the pages; showDialog is
        /// handed to the manager. Any exception is logged and shown in an error box instead of
        /// reaching the caller.
        /// </summary>
        public static void Print(bool showDialog, NDrawingDocument document)
        {
            try
            {
                log.Info("Print requested");
                
                var manager = new PrintManager(document);
                manager.PageSettings = pageSettings;
                manager.Layout = PagedLayout.Scale;

                manager.Print(showDialog);

                // The usage event is recorded only when Print returned without throwing.
                StatStorage.Write("NTM", StatStorage.CommonAppEvents.Printing);
            }
            catch (Exception exc)
            {
                log.Error("Print error", exc);
                MessageBox.Show(Resources.LSGUICODE_VI0_4, Resources.LSGUICODE_VI0_5, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Uses the same setup as Print, plus anti-aliased text. After the preview closes, the
        /// manager's page settings are copied back so that edits made in the preview apply to later
        /// Print calls.
        /// </summary>
        public static void ShowPrintPreview(NDrawingDocument document)
        {
            try
            {
                log.Info("Print preview requested");
                
                var manager = new PrintManager(document);
                manager.PageSettings = pageSettings;
                manager.Layout = PagedLayout.Scale;
                manager.GraphicsSettings.TextRenderingHint = TextRenderingHint.AntiAlias;

                manager.ShowPrintPreview();

                // Reached only if the preview did not throw, so a failed preview leaves the shared
                // settings as they were.
                pageSettings = manager.PageSettings;
            }
            catch (Exception e)
            {
                MessageBox.Show(Resources.LSGUICODE_VI0_4, Resources.LSGUICODE_VI0_5, MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error("Show print preview", e);
            }
        }

        /// <summary>
        /// Opens the standard page setup dialog on the shared settings and keeps the result only
        /// when the user presses OK. Only InvalidPrinterException is caught, which is raised for
        /// invalid printer settings; any other exception reaches the caller.
        /// </summary>
        public static void ShowPageSttings()
        {
            log.Info("Page settings requested");
                 
            try
            {
                var dlg = new PageSetupDialog();

                // With metric enabled, margins shown in millimetres are converted to and from
                // hundredths of an inch.
                dlg.EnableMetric = true;
                dlg.PageSettings = pageSettings;

                if (DialogResult.OK == dlg.ShowDialog())
                {
                    pageSettings = dlg.PageSettings;
                }                
            }
            catch (InvalidPrinterException ipe)
            {
                log.ErrorFormat("Can't show page setup dialog: {0}", ipe);
                MessageBox.Show(Resources.LSGUICODE_VI0_4, Resources.LSGUICODE_VI0_5, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the print copy inside the Action of a modal ProgressDialog. ShowDialog blocks
        /// until the action closes the dialog, and then the captured doc is returned. If
        /// RecreateDocument throws, the error is logged and null is returned. Report failures are
        /// logged inside AttachReportToDocument, so the copy is still returned, just without the
        /// report.
        /// </summary>
        public static NDrawingDocument PreparePrintDocument(MapData mapData, NDrawingDocument document, bool createReport)
        {
            try
            {
                // Captured by the lambda below and still null after the dialog closes if
                // recreation failed.
                NDrawingDocument doc = null; 
                var progressDialog = new ProgressDialog
                              {
                                  Text = Resources.LSGUICODE_VK0_1,
                                  LabelText = Resources.LSGUICODE_VK0_2,
                                  Action = dlg =>
                                               {
                                                   try
                                                   {
                                                       doc = RecreateDocument(document);
                                                       if (createReport)
                                                       {
                                                           AttachReportToDocument(mapData, doc);
                                                       }
                                                   }
                                                   catch (Exception ex)
                                                   {
                                                       log.ErrorFormat("Can't create Print Document: {0}", ex);
                                                   }
                                                   finally
                                                   {
                                                       // Closing from finally ensures the dialog closes
                                                       // after a failure too, otherwise ShowDialog would
                                                       // never return. BeginInvoke runs Close on the
                                                       // dialog's own UI thread, whichever thread runs the
                                                       // action.
                                                       if (dlg != null)
                                                       {
                                                           dlg.BeginInvoke(new MethodInvoker(dlg.Close));
                                                       }
                                                   }
                                               }
                              };
                
                progressDialog.ShowDialog();

                return doc;
            }
            catch (Exception e)
            {
                log.ErrorFormat("Can't create Print Document: {0}", e);
                // Rethrown so that failures of the dialog itself reach the caller; the action
                // catches its own errors, so they never arrive here.
                throw;
            }
        }

        /// <summary>
        /// Creates a new auto-scaling document with the source's centre and a cloned background
        /// style, then copies the active layer's children in their original order. Only the active
        /// layer is copied. Hosted WinForms controls are replaced by rectangles showing a
        /// screenshot of the control, and every other node is cloned.
        /// </summary>
        private static NDrawingDocument RecreateDocument(NDrawingDocument document)
        {
            var printDoc = new NDrawingDocument {AutoBoundsMode = AutoBoundsMode.Scale, Center = document.Center};
            printDoc.BackgroundStyle = (NBackgroundStyle) document.BackgroundStyle.Clone();
            // Host shapes are collected first so that each host node can be matched back by Name;
            // the match from this list is what goes to GetPictureShape.
            var list = document.ActiveLayer.Children(NFilters.Shape2D).OfType<NWinFormControlHostShape>().ToList();
            var shapesFactory = new NBasicShapesFactory(document);
            // ToList takes a snapshot of the children before the loop starts.
            foreach (var node in document.ActiveLayer.Children(null).Cast<INNode>().ToList())
            {
                if (node is NWinFormControlHostShape)
                {
                    var hostShape = node as NWinFormControlHostShape;
                    var nWinFormControlHostShape = list.FirstOrDefault(x => x.Name == hostShape.Name);
                    log.WarnFormat("nWinFormControlHostShape = {0}",
                        nWinFormControlHostShape != null ? nWinFormControlHostShape.ToString() : "Empty");
                    log.WarnFormat("hostShape = {0}", hostShape.ToString());

                    printDoc.ActiveLayer.AddChild(GetPictureShape(shapesFactory, nWinFormControlHostShape));
                }
                else
                {
                    var shape = node as NShape;
                    // Cloning gives printDoc its own shape, so later changes to the copy, such as
                    // edge labels, stay out of the source layer.
                    printDoc.ActiveLayer.AddChild((NShape) shape.Clone());
                }
            }

            // An image background becomes a rectangle the size of the document bounds, with no
            // visible border, that keeps the source texture map layout. The rectangle is sent
            // behind all shapes, and the document background is set to plain white.
            var backgroundFill = printDoc.BackgroundStyle.FillStyle as NImageFillStyle;
            if (backgroundFill != null)
            {
                var bgMapRectShape = new NRectangleShape(
                    document.Bounds.X,
                    document.Bounds.Y,
                    document.Width,
                    document.Height);
                bgMapRectShape.Style = new NStyle
                {
                    StrokeStyle = new NStrokeStyle(0.0f, KnownArgbColorValue.White),
                    FillStyle = new NImageFillStyle(backgroundFill.Bitmap)
                    {
                        TextureMappingStyle = new NTextureMappingStyle { MapLayout = backgroundFill.TextureMappingStyle.MapLayout }
                    }
                };
                printDoc.BackgroundStyle.FillStyle = new NColorFillStyle(Color.White);
                printDoc.ActiveLayer.AddChild(bgMapRectShape);
                bgMapRectShape.SendToBack();
            }
            
            log.Info("Document recreated");
            return printDoc;
        }

        /// <summary>
        /// Makes a borderless rectangle filled with a cropped screenshot of the host control and
        /// sizes it to the bitmap's pixel width and height. Its name is the host Id plus "_host",
        /// so Id 12 gives "12_host". Protection is set for aspect ratio changes, rotation and
        /// in-place editing, and the ports are hidden so no connection points are drawn.
        /// </summary>
        private static NRectangleShape GetPictureShape(NBasicShapesFactory shapesFactory, NWinFormControlHostShape hostShape)
        {
            var picture = (NRectangleShape) shapesFactory.CreateShape(BasicShapes.Rectangle);
            
            var bitmap = ExportHelper.TakeCroppedScreenShot(hostShape);
            picture.Width = bitmap.Width;
            picture.Height = bitmap.Height;

            picture.Location = hostShape.Location;
            picture.Style = new NStyle
                {
                    FillStyle = new NImageFillStyle {Bitmap = bitmap},
                    StrokeStyle = new NStrokeStyle(0f, Color.Transparent)
                };
            picture.Name = hostShape.Id.ToString(CultureInfo.InvariantCulture) + "_host";
            // Center is assigned after Location, so the centre taken from the host decides the
            // final position.
            picture.Center = hostShape.Center;
            picture.Protection = new NAbilities
            {
                ChangeAspectRatio = true,
                Rotate = true,
                InplaceEdit = true
            };

            picture.Ports.Visible = false;

            return picture;
        }

        /// <summary>
        /// Opens the map's SQLite database, with the password fetched through CredentialsCache by a
        /// callback. It loads the known-connections report and its column titles, and the
        /// connection is disposed before any drawing starts. When data comes back, a caption is
        /// placed 30 units below the document bounds, and the table goes directly under it only if
        /// there are rows. Every exception is logged and swallowed, so printing goes on without the
        /// report.
        /// </summary>
        private static void AttachReportToDocument(MapData mapData, NDrawingDocument document)
        {
            try
            {
                const int reportOffset = 30;
                List<string> columnsHeaderList;
                DataTable report;
                
                using(
                    var connectionProvider = new SQLiteConnectionProvider(
                        mapData.MapPath,
                        string.Empty,
                        () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)
                    )
                )
                {
                    var dataAccessorsFactory = new DirectDataAccessorsFactory();
                    dataAccessorsFactory.Initialize(new DefaultStorage(connectionProvider));

                    var reportfactory = new DefaultReportDataProviderFactory();

                    var reportProvider = reportfactory.GetReport(KnownReportTypes.KnownConnectionsReport,
                        dataAccessorsFactory);

                    report = reportProvider.ProvideReportData();
                    // Column titles are the first item of each property tuple, taken in
                    // enumeration order, and this order sets the order of the table columns.
                    columnsHeaderList = reportProvider.ProvideReportProperties().Values.Select(v => v.Item1).ToList();
                }

                if (report != null)
                {
                    // For example, a bounds bottom of 800 puts the caption at Y 830.
                    var reportStart = new NPointF(document.Bounds.X, document.Bounds.Bottom + reportOffset);

                    var noData = report.Rows.Count == 0;

                    var legendCaption = BuildLegendCaption(noData);
                    
                    document.ActiveLayer.AddChild(legendCaption);
                    legendCaption.Location = reportStart;
                    
                    if (!noData)
                    {
                        var legend = BuildLegend(mapData, document, report, columnsHeaderList);
                                    
                        document.ActiveLayer.AddChild(legend);
                        // Stacked under the caption by adding the caption's height to the start Y.
                        legend.Location = new NPointF(reportStart.X, reportStart.Y + legendCaption.Height);
                    }

                    log.Info("Report attached to the document");
                }
                else
                {
                    log.Error("There is no for the report");
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Can't create report for printing: {0}", e);
            }
        }

        /// <summary>
        /// Groups the rows so that rows with equal first and last report columns share one number.
        /// The table has a number column plus one column per report column, and a header row plus
        /// one row per data row. Each group's number cell spans all of its rows. The number is also
        /// put as a label on the matching map edge, using the first and last columns of the group's
        /// first row as source and target IP.
        /// </summary>
        private static NTableShape BuildLegend(MapData mapData, NDrawingDocument document, DataTable dataTable, List<string> columns)
        {
            var group = GroupMultipleConnections(dataTable, 0, columns.Count - 1);
            var table = new NTableShape
                            {
                                CellPadding = new NMargins(2, 2, 7, 5),
                                CellMargins = NMargins.Empty,
                                PreserveForm = true,
                                Style = new NStyle()
                                {
                                    FillStyle = new NColorFillStyle(Color.Transparent),
                                    StrokeStyle = new NStrokeStyle(1, Color.FromArgb(170, 170, 170))
                                }
                            };

            // Arguments are columns then rows, and cells are indexed [column, row]; 4 report
            // columns and 10 rows give a 5 by 11 table.
            table.InitTable(columns.Count + 1, dataTable.Rows.Count + 1);

            var headerStyle = new NStyle
                                  {
                                      FillStyle =
                                          new NGradientFillStyle
                                              {
                                                  Style = GradientStyle.Linear90,
                                                  BeginColor = Color.FromArgb(255, 255, 255),
                                                  EndColor = Color.FromArgb(246, 248, 250)
                                              }
                                  };
            table[0, 0].Text = "#";
            table[0, 0].Style = headerStyle;

            for (int i = 1; i <= columns.Count; i++)
            {
                table[i, 0].Text = columns[i - 1];
                table[i, 0].Style = headerStyle;
            }

            // Advances once per data row, so when a 3-row group starts at row 1, the next group
            // starts at row 4.
            var rowIndex = 1;
            foreach (var item in group)
            {
                table[0, rowIndex].Text = item.Key.ToString(CultureInfo.InvariantCulture);
                table[0, rowIndex].RowSpan = item.Value.Count;

                foreach (var row in item.Value)
                {
                    for (var i = 1; i <= columns.Count; i++)
                    {
                        table[i, rowIndex].Text = row[i - 1].ToString();
                    }
                    rowIndex++;
                }
                
                AddLabelOnMap(document.ActiveLayer, mapData, item.Key, item.Value[0][0].ToString(),
                    item.Value[0][columns.Count - 1].ToString());
            }

            return table;
        }

        /// <summary>
        /// Builds a one-cell table with no grid, border or fill that holds the report title in
        /// bold. With no rows it uses regular weight and the no-data format string filled in with
        /// the report name.
        /// </summary>
        private static NTableShape BuildLegendCaption(bool noData)
        {
            if (noData)
            {
                log.Info("There are no rows in the report");
            }

            var caption = new NTableShape
                              {
                                  ShowGrid = false,
                                  CellPadding = NMargins.Empty,
                                  CellMargins = NMargins.Empty,
                                  Style =
                                      new NStyle
                                          {
                                              FillStyle =
                                                  new NColorFillStyle(Color.Transparent),
                                              StrokeStyle =
                                                  new NStrokeStyle(Color.Transparent),
                                              TextStyle =
                                                  new NTextStyle
                                                      {
                                                          Offset = new NPointL(-5, 0),
                                                          FontStyle = new NFontStyle {Style = noData ? FontStyle.Regular : FontStyle.Bold},
                                                      }
                                          }
                              };
            
            caption.InitTable(1, 1);
            caption[0, 0].Text = noData ? string.Format(Resources.PrintHelper_ReportNoData, Resources.PrintHelper_ReportName) : caption[0, 0].Text = Resources.PrintHelper_ReportName;

            return caption;
        }

        /// <summary>
        /// Puts rows into groups whose values at both indexes are equal, compared with
        /// object.Equals so boxed values compare by value. Keys are 1, 2, 3 in order of first
        /// appearance: rows A-B, C-D, A-B give {1: [A-B, A-B], 2: [C-D]}. For each row, every group
        /// found so far is searched.
        /// </summary>
        private static Dictionary<int, List<DataRow>> GroupMultipleConnections(DataTable dataTable, int firstCompareINdex, int secondCompareIndex)
        {
            var result = new Dictionary<int, List<DataRow>>();
            foreach (DataRow row in dataTable.Rows)
            {
                var item = result.FirstOrDefault(kp => kp.Value.Any(r => Equals(r[firstCompareINdex], row[firstCompareINdex]) && Equals(r[secondCompareIndex], row[secondCompareIndex])));
                // FirstOrDefault returns the default pair (key 0, null list) when nothing matches;
                // keys start at 1, so no real entry can equal it.
                if (!item.Equals(default(KeyValuePair<int, List<DataRow>>)))
                {
                    item.Value.Add(row);
                }
                else
                {
                    result.Add(result.Count + 1, new List<DataRow> {row});
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the map edge between the two IPs in either direction, comparing their text
        /// case-insensitively. It then finds the path shape on the layer named
        /// SourceNodeId_TargetNodeId and adds a label showing i, framed in the connection's stroke
        /// colour. Only the first matching path gets a label. With no matching edge or path nothing
        /// is added, and errors are logged and swallowed.
        /// </summary>
        private static void AddLabelOnMap(NLayer nLayer, MapData mapData, int i, string sourceIP, string targetIP)
        {
            try
            {
                var edge = mapData.Edges.FirstOrDefault(e => e.SourceNode != null && e.TargetNode != null && e.SourceNode.DiscoveryResult.IPAddress.ToString().Equals(sourceIP, StringComparison.InvariantCultureIgnoreCase) && e.TargetNode.DiscoveryResult.IPAddress.ToString().Equals(targetIP, StringComparison.InvariantCultureIgnoreCase));
                if (edge == null)
                {
                    edge = mapData.Edges.FirstOrDefault(e => e.SourceNode != null && e.TargetNode != null && e.SourceNode.DiscoveryResult.IPAddress.ToString().Equals(targetIP, StringComparison.InvariantCultureIgnoreCase) && e.TargetNode.DiscoveryResult.IPAddress.ToString().Equals(sourceIP, StringComparison.InvariantCultureIgnoreCase));
                    if (edge == null)
                    {
                        return;
                    }
                }

                // Node ids 3 and 7 give "3_7"; a label is added only when a path shape's name
                // matches this, ignoring case.
                var edgeName = string.Format("{0}_{1}", edge.SourceNodeId, edge.TargetNodeId);
                
                // Only the children of the layer that are NPathShape are visited; other shapes on
                // the layer are skipped.
                foreach (NPathShape connection in nLayer.Children(null).OfType<NPathShape>())
                {
                    if (connection != null)
                    {
                        if (connection.Name.Equals(edgeName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var labelCollection = connection.Labels;
                            var label = new NLogicalLineLabel(i.ToString(CultureInfo.InvariantCulture),
                                                              Guid.Empty, 50, false, false)
                            {
                                Name = "EdgeIndex",
                                Style = new NStyle
                                {
                                    TextStyle = new NTextStyle
                                    {
                                        BackplaneStyle = new NBackplaneStyle
                                        {
                                            Visible = true,
                                            StandardFrameStyle = new NStandardFrameStyle
                                            {
                                                InnerBorderColor = connection.Style.StrokeStyle.Color
                                            }
                                        },
                                    }
                                }
                            };
                            labelCollection.AddChild(label);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Can't add label on the map: {0}", e);
            }
        }

        /// <summary>
        /// Asks a yes/no question built from the report name and returns true only when the user
        /// answers Yes.
        /// </summary>
        public static bool AskForReportGenerating()
        {
            return (DialogResult.Yes == MessageBox.Show(
                string.Format(Resources.PrintHelper_DialogMessage, Resources.PrintHelper_ReportName),
                    Resources.PrintHelper_DialogTitle, 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question));
        }
    }

    /// <summary>
    /// Pauses a WinForms timer for the life of this object: the constructor stops it and Dispose
    /// starts it again, so the paused work belongs inside a using block. Dispose starts the timer
    /// even if it was already stopped before construction, and each extra Dispose call starts it
    /// again.
    /// </summary>
    public sealed class StopTimerHelper : IDisposable
    {
        private readonly System.Windows.Forms.Timer _timer;

        public StopTimerHelper(System.Windows.Forms.Timer timer)
        {
            _timer = timer;
            _timer.Stop();
        }

        public void Dispose()
        {
            _timer.Start();
        }
    }
}
