/*
 * Forwards auto-update progress and errors to every connected browser client over SignalR.
 * PublishProgress copies the incoming Progress and runs its message through the injected
 * translator. PublishGenericError builds a failed Progress at zero percent from an exception's
 * message. Both then go through ReportProgress, which broadcasts on the AutoUpdateReporterHub
 * context.
 */
using Microsoft.AspNet.SignalR;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.Hubs
{
	public class AutoUpdateUiReporter: IAutoUpdateReporter
	{
		private readonly ITranslator translator;

		public AutoUpdateUiReporter(ITranslator translator)
		{
			Require.NotNull(translator, "translator");

			this.translator = translator;
		}

		private void ReportProgress(Progress progress)
		{
			GlobalHost.ConnectionManager.GetHubContext<AutoUpdateReporterHub>().Clients.All.reportAutoUpdateProgress(progress);
		}

		public void PublishProgress(Progress progress)
		{
			// A null progress is dropped, so nothing is broadcast.
			if (progress == null)
			{
				return;
			}

			// A new object is sent, so the caller's Progress keeps its untranslated message.
			ReportProgress(new Progress
			{
				Status = progress.Status,
				Percent = progress.Percent,
				Message = progress.Message != null ? translator.Translate(progress.Message) : null
			});
		}

		public void PublishGenericError(System.Exception error)
		{
			ReportProgress(new Progress
			{
				Percent = 0,
				Message = error.Message,
				Status = ProgressStatus.Failed
			});
		}
	}
}
