/*
 * Exposes read-only details of a customer issue found by diagnostics: description, resolution,
 * knowledge base and help references, finish time and current status.
 */
using System;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
    internal interface ICustomerIssue
    {
        string Name { get; }

        string Description { get; }

        string Resolution { get; }

        string KnowledgeBaseId { get; }

        string HelpLoaderTopic { get; }

        string HelpLoaderModule { get; }

        string KnowledgeBaseLink { get; }

        DateTime FinishTime { get; }

        DiagnosticStatus CurrentStatus { get; }
    }
}
