/*
 * Runs a caller's action behind a modal progress dialog on a separate thread, so the calling
 * thread returns as soon as that thread starts. The thread builds the dialog, positions it, shows
 * it modally, and ends itself once the dialog closes. The dialog closes itself when the action
 * finishes, even if the action throws.
 */
using ValteMex.Logging;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    public class ProgressDialogVisualizer
    {
        private readonly Log _log = new Log();

        private Thread progresDialogThread;

        public string ProgressDialogText { get; set; }

        public string ProgressDialogLabelText { get; set; }

        public FormStartPosition StartPosition { get; set; }

        public Point Center { get; set; }

        private void MakeItHappen(object asyncAction) 
        {
            Action action = (Action) asyncAction;

            ProgressDialog progressDialog = new ProgressDialog
            {
                Text = ProgressDialogText,
                LabelText = ProgressDialogLabelText,
                StartPosition = StartPosition,
                Action = dlg =>
                    {
                        // try/finally guarantees the close request even if the action throws.
                        try
                        {
                            action();
                        }
                        finally
                        {
                            // make sure we initiate the dialog's closing afterwards
                            if (dlg != null)
                            {
                                // BeginInvoke queues Close onto the dialog's own thread without
                                // blocking the caller of this lambda.
                                dlg.BeginInvoke(new MethodInvoker(dlg.Close));
                            }
                        }
                    }
            };
            
            if (StartPosition == FormStartPosition.Manual)
            {
                // Centers the dialog on Center: for Center (400,300) and a 200x100 dialog,
                // Location becomes (300,250).
                progressDialog.Location = new Point(
                    Center.X - (progressDialog.Width / 2),
                    Center.Y - (progressDialog.Height / 2));
            }

            if (progressDialog.InvokeRequired)
            {
                progressDialog.Invoke(new MethodInvoker(() => { progressDialog.ShowDialog(); }));
            }
            else
            {
                // ShowDialog blocks this worker thread in its own message loop until the dialog is
                // closed.
                progressDialog.ShowDialog();
            }

            // Reached only after the dialog closes, and ends this dialog thread.
            CloseWaitScreen();            
        }

        private void CloseWaitScreen()
        {
            Thread.CurrentThread.Abort(null);
        }

        public void ShowWaitScreen(Action asyncAction)
        {
            _log.Debug("ProgressDialogVisualizer.ShowWaitScreen new Thread");
            // The dialog gets its own thread, so ShowWaitScreen does not wait for the action or
            // the dialog.
            progresDialogThread = new Thread(MakeItHappen);
            _log.Debug("ProgressDialogVisualizer.ShowWaitScreen Start");
            progresDialogThread.Start(asyncAction);

        }
    }
}
