/*
 * Wraps a diagnostic result as a read-only view that is passed by reference to remote callers,
 * with each property read going straight to the wrapped result. Child results are wrapped
 * recursively on demand. A caller can therefore walk a whole result tree one level per
 * ChildResults read without the tree being copied up front.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Contract
{
    public class DiagnosticResultContract
        :
        DiagnosticsBaseContract
    {
        /// <summary>
        /// Held as IDiagnosticResult for the result members. The base class keeps the same object
        /// for the shared name and status members.
        /// </summary>
        private readonly IDiagnosticResult _result;

        internal DiagnosticResultContract(IDiagnosticResult result)
            :
            base(result)
        {
            _result = result;
        }

        public string Explanation
        {
            get { return _result.Explanation; }
        }

        public string Resolution
        {
            get { return _result.Resolution; }
        }

        public string KnowledgeBaseId
        {
            get { return _result.KnowledgeBaseId; }
        }

        public string HelpLoaderTopic
        {
            get { return _result.HelpLoaderTopic; }
        }

        public string HelpLoaderModule
        {
            get { return _result.HelpLoaderModule; }
        }

        public int KnowledgeBaseArticleNumber
        {
            get { return _result.KnowledgeBaseArticleNumber; }
        }

        public string KnowledgeBaseArticleFragmentId
        {
            get { return _result.KnowledgeBaseArticleFragmentId; }
        }

        public IList<DiagnosticResultContract> ChildResults
        {
            get 
            {
                // Every read builds a new list of new wrappers, so two reads return distinct
                // objects. A null child list stays null and does not become an empty list.
                return _result.ChildResults == null ? null : _result.ChildResults.Select(r => new DiagnosticResultContract(r)).ToList();
            }
        }

        public TimeSpan Duration
        {
            get { return _result.Duration; }
        }

        public DateTime FinishTime
        {
            get { return _result.FinishTime; }
        }

        public bool AlwaysDisplayInDiagnosticsReport
        {
            get { return _result.AlwaysDisplayInDiagnosticsReport; }
        }
    }
}
