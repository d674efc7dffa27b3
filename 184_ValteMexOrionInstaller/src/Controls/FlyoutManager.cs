using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using ValteMex.Orion.Installer.ViewModels;
using IOPath = System.IO.Path;

namespace ValteMex.Orion.Installer.Controls
{
    /// <summary>
    /// Keeps at most one flyout open, tied to the registered element that opened it; entering or
    /// clicking another region closes the current flyout first.
    /// </summary>
    public class FlyoutManager
    {
        private Flyout _flyout = null;
        private FrameworkElement _associatedFlyoutElement;
        private TimeSpan _timeForFlyoutToLive;
        private Visual _parentWindow;
        private Dictionary<FrameworkElement, IFlyoutViewModel> _flyoutRegions = new Dictionary<FrameworkElement, IFlyoutViewModel>();

        public FlyoutManager(Visual parentWindow, TimeSpan timeForFlyoutToLive)
        {
            _parentWindow = parentWindow;
            _timeForFlyoutToLive = timeForFlyoutToLive;
        }

        public void RegisterFlyoutRegion(FrameworkElement element, IFlyoutViewModel flyoutViewModel)
        {
            _flyoutRegions.Add(element, flyoutViewModel);
        }

        /// <summary>
        /// Wire only to registered elements. EnterFlyoutRegion either leaves _flyout set or throws,
        /// so the flyout is pinned open while the pointer is over its region.
        /// </summary>
        public void FlyoutRegion_MouseEnter(object sender, MouseEventArgs e)
        {
            EnterFlyoutRegion(sender as FrameworkElement);
            _flyout.Window_MouseEnter();
        }

        public void FlyoutRegion_MouseLeave(object sender, MouseEventArgs e)
        {
            // Only the element that owns the open flyout starts its close countdown; leaving any
            // other region is ignored.
            if (sender == _associatedFlyoutElement)
                _flyout.Window_MouseLeave();
        }

        public void FlyoutRegion_Click(object sender, RoutedEventArgs e)
        {
            EnterFlyoutRegion(sender as FrameworkElement);
        }

        /// <summary>
        /// Entering the same element again keeps the open flyout, so hovering back and forth does
        /// not rebuild it.
        /// </summary>
        private void EnterFlyoutRegion(FrameworkElement element)
        {
            if (_flyout == null)
            {
                ShowFlyout(element);
            }
            else if (_associatedFlyoutElement != element)
            {
                // We get raised from other flyout Windows as we have window chrome
                // so we need to make sure we are only doing our business when
                // the flyout is the same as our associated element (or if we don't have one assigned at all)
                _flyout.Close();
                // Close raises Closed, which clears both fields before ShowFlyout assigns the new
                // flyout and element.
                ShowFlyout(element);
            }
        }

        private void ShowFlyout(FrameworkElement element)
        {
            IFlyoutViewModel vm;

            // Every element passed in must first go through RegisterFlyoutRegion.
            if (!_flyoutRegions.TryGetValue(element, out vm))
            {
                throw new InvalidOperationException("Flyout region is not registered!");
            }

            // Anchors the flyout's top-left at the element's bottom-right corner, in device
            // pixels.
            System.Windows.Point pt = element.PointToScreen(new System.Windows.Point(element.ActualWidth, element.ActualHeight));
            PresentationSource parentWindowTransformer = PresentationSource.FromVisual(_parentWindow);

            //
            // If flyout window will be bellow a specific point, we need to move 
            // the window above, so user can see all text,
            // also asure the window does not render off the screen
            //
            if (pt.Y + vm.FlyoutHeight > SystemParameters.VirtualScreenHeight)
            {
                // With an element 20 high, a flyout 300 high and Y=900 on a 1080 screen, 900+300 >
                // 1080, so Y becomes 900-300-20=580 and the flyout sits above the element. Never
                // below 0.
                pt.Y = Math.Max(0, pt.Y - vm.FlyoutHeight - element.ActualHeight);
            }
            if (pt.X + vm.FlyoutWidth > SystemParameters.VirtualScreenWidth)
            {
                // Mirrors the vertical case and puts the flyout to the left of the element.
                pt.X = pt.X - vm.FlyoutWidth - element.ActualWidth;
            }

            // PointToScreen gives device pixels, while Window.Top and Left take device-independent
            // units.
            Point transformPoint = parentWindowTransformer.CompositionTarget.TransformFromDevice.Transform(pt);
            _flyout = new Flyout();
            _flyout.TimeToLive = _timeForFlyoutToLive;
            _flyout.Width = vm.FlyoutWidth;
            _flyout.Height = vm.FlyoutHeight;
            _flyout.Top = transformPoint.Y;
            _flyout.Left = transformPoint.X;
            // Subscribed before Show so that any close resets the manager's state.
            _flyout.Closed += new EventHandler(_flyout_Closed);
            object c = LoadDynamicXaml(vm.FlyoutFullXaml);
            // Markup loaded with XamlReader cannot name event handlers, so links are hooked up in
            // code before the content is shown.
            RecursivelySetHyperlinks(c);
            _flyout.Content = c;
            _flyout.Show();

            _associatedFlyoutElement = element;
        }

        /// <summary>
        /// Hyperlink is not a FrameworkElement, so the walk does not descend into it. A link is
        /// found only as a direct logical child of a FrameworkElement such as a TextBlock, not
        /// inside a Span.
        /// </summary>
        private void RecursivelySetHyperlinks(object content)
        {
            // if it's a hyperlink 
            Hyperlink hyperlink = content as Hyperlink;

            if (hyperlink != null)
            {
                hyperlink.RequestNavigate += _flyout.Hyperlink_RequestNavigate;
            }

            FrameworkElement fe = content as FrameworkElement;

            // not FrameworkElement, done. Nothing to care about anymore.
            if (fe == null)
            {
                return;
            }

            // get children and repeat (recursively)
            foreach (var child in LogicalTreeHelper.GetChildren(fe))
            {
                RecursivelySetHyperlinks(child);
            }
        }

        private object LoadDynamicXaml(string xaml)
        {
            try
            {
                // Null markup becomes an empty stream, which fails to parse and shows the fallback
                // text.
                MemoryStream xamlMs = new MemoryStream(Encoding.UTF8.GetBytes(xaml ?? string.Empty));
                ParserContext pc = new ParserContext();
                // Maps the default and x namespaces so view model markup can leave out xmlns
                // declarations.
                pc.XmlnsDictionary.Add(string.Empty, "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                pc.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                return XamlReader.Load(xamlMs, pc);
            }
            catch (Exception ex)
            {
                string areaOfInterest = ExtractAreaOfInterest(xaml, ex);
                string s;

                if (string.IsNullOrEmpty(areaOfInterest))
                    s = string.Format("Unable to load dynamic xaml.\r\nError: {0}\r\nStack: {1}", ex.Message, ex.StackTrace);
                else
                    s = string.Format("Unable to load dynamic xaml.\r\nAreaOfInterest: '{0}'\r\nError: {1}\r\nStack: {2}", areaOfInterest, ex.Message, ex.StackTrace);

                MessageBox.Show(s, "Dynamic XAML parsing error", MessageBoxButton.OK, MessageBoxImage.Hand);
                // The fallback markup is fixed and parses, so this recursion goes one level deep.
                return LoadDynamicXaml("<TextBlock>Error Parsing Content</TextBlock>");
            }
        }

        /// <summary>
        /// Reads "Line N, position M." from the parser message and returns at most 11 characters of
        /// line N. Returns empty when the message has no such form or N is past the last line.
        /// </summary>
        private static string ExtractAreaOfInterest(string xaml, Exception exception)
        {
            string areaOfInterest = string.Empty;
            const string loLinePrefix = ". Line ";
            int linePrefixIndex = exception.Message.IndexOf(loLinePrefix);

            if (linePrefixIndex >= 0)   // There is a XAML line indicated in the exception message ...
            {
                string lineText = exception.Message.Substring(linePrefixIndex + loLinePrefix.Length);
                const string loColumnPrefix = ", position ";
                int columnPrefixIndex = lineText.IndexOf(loColumnPrefix);

                if (columnPrefixIndex > 0)
                {
                    string columnText = lineText.Substring(columnPrefixIndex + loColumnPrefix.Length);
                    int columnEndIndex = columnText.IndexOf(".");

                    if (columnEndIndex > 0)
                    {
                        lineText = lineText.Substring(0, columnPrefixIndex);
                        int lineNumber;

                        if (int.TryParse(lineText, out lineNumber))
                        {
                            columnText = columnText.Substring(0, columnEndIndex);
                            int columnNumber;

                            if (int.TryParse(columnText, out columnNumber))
                            {
                                // Under no circumstances should we display the entire XAML in the MessageBox or log. It may contain user specific data we do not want to reveal.
                                // We therefor extract only a part of it - as defined below - from the XAML line the parse exception refers to.
                                // These definitions are currently a guess - but it makes sense to us. Initially the parser says something is wrong at column n. - a number. But columns are char based.
                                // So we'll include only the text from 6 characters before that position, and the following 10 characters after that position.
                                // But again, this is just a first "guess" ...
                                const int loColumnAdjust = 6;
                                const int loAreaOfInterestLength = 11;
                                // Splits on every line ending style so that N counts lines the
                                // same way the parser does.
                                string[] lines = Regex.Split(xaml, "\r\n|\r|\n");

                                if (lineNumber <= lines.Length)
                                {
                                    string xamlLine = lines[lineNumber - 1];
                                    // For position 15, start is 9 and the excerpt covers indexes 9
                                    // to 19. For position 3, start is clamped to 0.
                                    int start = columnNumber - loColumnAdjust < 0 ? 0 : columnNumber - loColumnAdjust;
                                    areaOfInterest = xamlLine.Substring(start);

                                    if (areaOfInterest.Length > loAreaOfInterestLength)
                                        areaOfInterest = areaOfInterest.Substring(0, loAreaOfInterestLength);
                                }
                            }
                        }
                    }
                }
            }

            return areaOfInterest;
        }

        private void _flyout_Closed(object sender, EventArgs e)
        {
            _associatedFlyoutElement = null;
            _flyout = null;
        }
    }
}
