/*
 * Prints installer auto-update progress to standard output, one line per published update, with
 * fixed texts for the aborted, succeeded and failed statuses.
 */
using ValteMex.Administration.Common.Installer;
using System;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Installer.Silent.Reporters
{
    public class AutoUpdateConsoleReporter : IAutoUpdateReporter
    {
        public void PublishProgress(Progress progress)
        {
            switch (progress.Status)
            {
                case ProgressStatus.Aborted:
                    Console.WriteLine("Installer Auto Update was CANCELLED.");
                    break;
                case ProgressStatus.Succeeded:
                    Console.WriteLine("Installer Auto Update was COMPLETED.");
                    break;
                case ProgressStatus.Failed:
                    // For Failed, the progress message is printed as the compatible installer
                    // version.
                    Console.WriteLine($"Installer version is not compatible with products installed on main poller. Compatible Instaler version: '{progress?.Message}'.");
                    break;
                default:
                    // Any other status prints the percent, the status's enum name and the message.
                    Console.WriteLine(
                        $"Installation progress: {progress?.Percent}% | Current status: {Enum.GetName(typeof(ProgressStatus), progress?.Status)} | Message: {progress?.Message}");
                    break;
            }
        }

        public void PublishGenericError(Exception error)
        {
            // The whole exception is printed through its ToString, stack trace included.
            Console.WriteLine($"Error occured during Installer Auto Update {error}");
        }
    }
}
