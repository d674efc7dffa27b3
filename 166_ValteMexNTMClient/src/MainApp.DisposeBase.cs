/*
 * Gives the main form one shared logger and a private helper that sends disposal straight to the
 * Form base class, so code inside MainApp can reach the base cleanup by name.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;
using Newtonsoft.Json;
using Nevron.Diagram;
using Nevron.Diagram.Layout;
using Nevron.Diagram.Shapes;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.NevronLayout;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Security;
using ValteMex.NTM.Strings;
using ValteMex.NTM.Topology;
using ValteMex.Logging;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        /// <summary>
        /// Static, so every MainApp instance writes through this single Log, created once when the
        /// type initializes.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// The debugger steps over this method rather than stopping inside it.
        /// </summary>
        [global::System.Diagnostics.DebuggerHidden]
        private void DisposeBase(bool disposing)
        {
            // A base call is not virtual, so this runs Form.Dispose(bool) and skips any Dispose
            // override in MainApp itself.
            base.Dispose(disposing);
        }
    }
}
