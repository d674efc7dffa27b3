/*
 * Cancels a scheduled job through the scheduling service client, retrying failed calls with a
 * fixed pause and reporting each retry through an optional callback. When retries run out, it can
 * warn the user with a dialog and can shut the process down. Otherwise it returns whether the
 * cancellation went through.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ValteMex.Logging;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Client.UserControls;

namespace ValteMex.NTM.Client.Helpers
{
    internal class JobCancellationHelper
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Shown as the warning dialog's link and opened with the default handler when that dialog
        /// closes.
        /// </summary>
        private static readonly string kbLink = "http://kb.vendor.example/documentation/kbloader.aspx?kb=4521&lang=en";

        public bool Cancel(SchedulingSvcClient proxy, Action<string> notify, Guid jobID, int maxRetries, int msTimeout, bool showWarn, bool abortApp)
        {
            int busyCount = 0;
            while (true)
            {
                try
                {
                    proxy.CancelJob(jobID);
                    break;
                }
                catch (Exception e)
                {
                    log.Error(string.Format("job cancel failed:{0}", e));
                    // The first call is not counted. So maxRetries 3 allows four calls and three
                    // pauses of msTimeout milliseconds, and maxRetries 0 gives up after one failed
                    // call.
                    if (busyCount >= maxRetries)
                    {
                        if (showWarn)
                        {
                            new CustomMessageBox
                            {
                                Title = Resources.LSGUICODE_VB0_96,
                                Image = Resources.warning_32x32,
                                HeaderText = Resources.LSGUICODE_VB0_97,
                                Description = Resources.LSGUICODE_VB0_98,
                                LogPanelVisible = true,
                                Link = kbLink,
                                LinkText = Resources.LSGUICODE_VB0_99,
                                PreLinkText = Resources.LSGUICODE_VB0_100,
                                OnCloseAction = () => Process.Start(kbLink),
                                DlgBtnOkText = Resources.LSGUICODE_VB0_101
                            }.ShowDialog();
                        }

                        if (abortApp)
                        {
                            try
                            {
                                // If Close throws, Abort tears the client down without a graceful
                                // shutdown, and then the process exits with code 1.
                                proxy.Close();
                            }
                            catch (Exception)
                            {
                                proxy.Abort();
                            }
                            Environment.Exit(1);
                        }
                        // always return this result when job cancel failed
                        return false;
                    }

                    busyCount++;
                    if (notify != null)
                    {
                        // The callback is invoked only before a retry, never after the last
                        // failure.
                        notify(Resources.LSGUICODE_VB0_102);
                    }

                    Thread.Sleep(msTimeout);
                }

            }
            return true;
        }
    }
}
