/*
 * Test suite for the download-only scenario that raises one confirmation-severity issue while a
 * fixed file exists at the root of drive C, and no issue otherwise. Its name and texts are literal
 * strings, not passed through a translator.
 */
using System;
using System.IO;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    internal class FakeConfirmationCheckSuite : DiagnosticSuiteBase
    {
        public override string DisplayName => "Fake Confirmation preflight check";
        public override bool IsMandatory => true;

        /// <summary>
        /// Runs only in the download-only scenario and is mandatory.
        /// </summary>
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.DownloadOnly;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return ConfirmationCheck;
        }

        private ICustomerIssue[] ConfirmationCheck(InstallChainModel installChain)
        {
            // The file check is repeated on every run, so the confirmation appears again for as
            // long as the file stays.
            if (IsFileExist())
            {
                return new[]
                {
                    new CustomerIssue
                    {
                        // The issue has Confirmation severity and the fixed ConfirmationId
                        // "FakeConfirmation", and choosing the alternate answer blocks moving to
                        // the next step.
                        Name = DisplayName,
                        ConfirmationPreface = "This is a test confirmation preflight check.",
                        Description = "This is a test confirmation preflight check. Check for more information in below link.",
                        DefaultBehavior = "If you delete confirmation.txt file from your disk, this confirmation will never show",
                        AlternateBehavior = "You can leave this file, but in every run of preflight check, you will be see this error.",
                        IsPossibleUpgradeIssue = true,
                        Severity = IssueSeverity.Confirmation,
                        FinishTime = DateTime.Now,
                        IsImportantInfo = true,
                        ConfirmationId = "FakeConfirmation",
                        IsAlternateAnswerBlockingNext = true,
                        HasKnowledgeBaseLink = true,
                        KnowledgeBaseLink = "https://www.valtemex.com/documentation/kbloader.aspx?kb=MT91531"
                    }
                };
            }

            // An empty array means no confirmation is shown.
            return new ICustomerIssue[0];
        }

        private bool IsFileExist()
        {
            // The path is fixed; nothing is read from the file, and only whether it exists
            // matters.
            return File.Exists("C:\\confirmation.txt");
        }
    }
}
