/*
 * Asks the user on the console to confirm an uninstallation and ends the process with a
 * cancellation exit code when the answer is no. The prompt is built from a fixed warning, the
 * caller's extra questions and a closing yes/no instruction.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Utils;
using SystemInterface;

namespace ValteMex.Administration.InstallExecutor
{
    public class UninstallationConfirmation : IUninstallationConfirmation
    {
        private readonly IConsoleQuestion consoleQuestion;
        private readonly IEnvironment environment;
        private readonly ILogger logger;

        private readonly string confirmationMessage = "Press (y) to proceed with the uninstallation or (n) to cancel.";

        public UninstallationConfirmation(
            IConsoleQuestion consoleQuestion,
            IEnvironment environment,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(consoleQuestion, "consoleQuestion");
            Require.NotNull(environment, "environment");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.consoleQuestion = consoleQuestion;
            this.environment = environment;
            this.logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Returns normally when the user confirms; otherwise it logs the cancellation and calls
        /// Exit with the UninstallationCancelled code.
        /// </summary>
        public void ExitIfUninstallNotConfirmed(IEnumerable<string> questions)
        {
            var finalQuestion = PrepareFinalQuestion(questions);

            if (!consoleQuestion.GetAnswer(finalQuestion))
            {
                logger.Info("Uninstallation was cancelled.");
                environment.Exit((int)ExitCode.UninstallationCancelled);
            }
        }

        /// <summary>
        /// The parts are ordered as warning, caller questions, then the confirmation line, joined
        /// by "\n". Null or empty entries are dropped so they leave no blank lines; for example,
        /// questions {"A", "", "B"} give four parts: warning, A, B, confirmation. A null questions
        /// sequence makes Where throw ArgumentNullException.
        /// </summary>
        private string PrepareFinalQuestion(IEnumerable<string> questions)
        {
            var fullMessage = new[] { uninstallationWarning }.Concat(questions.Where(x => !string.IsNullOrEmpty(x))).Concat(new[] { confirmationMessage });
            return string.Join("\n", fullMessage);
        }

        /// <summary>
        /// Static, so it is initialized before any instance exists, even though it is declared
        /// after the method that reads it. Its embedded "\n\t" breaks lay out the indented list of
        /// applications.
        /// </summary>
        private static readonly string uninstallationWarning =
        "The uninstall process will remove the Orion Platform and all Orion Platform products. "
            + "It will not remove the Orion Platform database or the following stand-alone applications: " + "\n\t - NTM "
            + "\n\t - Report Writer " + "\n\t - License Tool "
            + "\nSee Uninstall all Orion Platform products from a server and prepare for reinstall (https://kb.example/documentation/kbloader.aspx?kb=SF2876)"
                                + " for details.";
    }
}
