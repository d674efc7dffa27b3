/*
 * Holds a suite object, its localized and default-locale names, its module name, its child
 * diagnostic nodes and a settable status. GetComputedStatus derives a status from the children
 * when there are any, otherwise it returns whatever CurrentStatus holds. For that reason the
 * creator assigns the computed value to CurrentStatus after construction, as the selector does.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Container for diagnostic suite.
    /// </summary>
    class DiagnosticSuiteNode : IDiagnosticSuiteNode
    {
        /// <summary>
        /// Holds the list reference passed to the constructor, so later changes to that list show
        /// here.
        /// </summary>
        public IList<IDiagnosticNode> DiagnosticNodes { get; private set; }

        public object DiagnosticSuite { get; private set; }

        public string DisplayName { get; private set; }

        public string DisplayNameInDefaultLocale { get; private set; }

        public string RelatedModuleName { get; private set; }

        public DiagnosticStatus CurrentStatus { get; set; }

        public DiagnosticStatus GetComputedStatus()
        {
            // Children, when present, override any status assigned earlier.
            if (DiagnosticNodes != null && DiagnosticNodes.Count >= 1)
            {
                return DiagnosticNodes.GetWorstStatus();
            }
            else
            {
                // With no children, this returns the last assigned value, or the enum default if
                // none was set.
                return CurrentStatus;
            }
        }

        public DiagnosticSuiteNode(object diagnosticSuite, string displayName, string displayNameInDefaultLocale,
                                   string productName, IList<IDiagnosticNode> diagnosticNodes)
        {
            if (diagnosticSuite == null)
                throw new ArgumentNullException("diagnosticSuite");
            if (displayName == null)
                throw new ArgumentNullException("displayName");
            if (displayNameInDefaultLocale == null)
                throw new ArgumentNullException("displayNameInDefaultLocale");
            if (diagnosticNodes == null)
                throw new ArgumentNullException("diagnosticNodes");

            DiagnosticSuite = diagnosticSuite;
            DisplayName = displayName;
            DisplayNameInDefaultLocale = displayNameInDefaultLocale;
            // The product name becomes RelatedModuleName and is the only constructor argument not
            // checked for null.
            RelatedModuleName = productName;
            DiagnosticNodes = diagnosticNodes;
        }
    }
}
