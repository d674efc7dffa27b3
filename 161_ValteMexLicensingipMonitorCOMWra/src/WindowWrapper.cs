using System;
using System.Windows.Forms;


namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// Wraps a native window handle so it can be used as a dialog owner
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        /// <summary>
        /// Intialize of main window
        /// </summary>
        /// <param name="handle"></param>
        public WindowWrapper(IntPtr handle)
        {
            // The handle is stored as given and never validated, so a zero handle yields a wrapper
            // with no owner window.
            _hwnd = handle;
        }

        /// <summary>
        /// Return current window Handle
        /// </summary>
        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
