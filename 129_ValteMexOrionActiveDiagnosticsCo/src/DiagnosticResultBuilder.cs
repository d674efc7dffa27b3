/*
 * Builds a DiagnosticResult step by step through chained calls that each return the same builder.
 * Since the constructor is private, a builder comes from New or one of the status shortcuts.
 * Explanation and resolution text accumulate in StringBuilders created on first use, and Build
 * copies the current state into a new DiagnosticResult. Build can be called again after further
 * changes, each time giving a separate result.
 */
using System.Text;
using ValteMex.Orion.ActiveDiagnostics.Common.Extensions;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public sealed class DiagnosticResultBuilder
    {
        private StringBuilder _explanation;
        private StringBuilder _resolution;

        private DiagnosticResultBuilder() { }

        /// <summary>
        /// After New it holds the enum's default value until SetStatus is called.
        /// </summary>
        private DiagnosticStatus Status { get; set; }
        private string KnowledgeBaseId { get; set; }

        /// <summary>
        /// Created on first access by any setter or appender, so an explanation set to an empty
        /// string still exists.
        /// </summary>
        private StringBuilder Explanation => _explanation ?? (_explanation = new StringBuilder());
        private StringBuilder Resolution => _resolution ?? (_resolution = new StringBuilder());

        public DiagnosticResultBuilder SetStatus(DiagnosticStatus status)
        {
            Status = status;
            return this;
        }

        public DiagnosticResultBuilder SetKnowledgeBaseId(string knowledgeBaseId)
        {
            KnowledgeBaseId = knowledgeBaseId;
            return this;
        }

        public DiagnosticResultBuilder SetExplanation(string explanation)
        {
            // Replaces whatever was appended so far instead of adding to it.
            Explanation.Clear();
            Explanation.Append(explanation);

            return this;
        }

        public DiagnosticResultBuilder AppendExplanation(string explanation)
        {
            Explanation.Append(explanation);

            return this;
        }

        public DiagnosticResultBuilder AppendExplanationLine()
        {
            // AppendLineIfNotEmpty is applied to the builder as it stands, with no new text added.
            Explanation.AppendLineIfNotEmpty();

            return this;
        }

        public DiagnosticResultBuilder AppendExplanationLine(string explanation)
        {
            // AppendLineIfNotEmpty runs before the new text is added, so it sees only what earlier
            // calls appended.
            Explanation.AppendLineIfNotEmpty();
            Explanation.Append(explanation);

            return this;
        }

        public DiagnosticResultBuilder SetResolution(string resolution)
        {
            Resolution.Clear();
            Resolution.Append(resolution);

            return this;
        }

        public DiagnosticResultBuilder AppendResolution(string resolution)
        {
            Resolution.Append(resolution);

            return this;
        }

        public DiagnosticResultBuilder AppendResolutionLine()
        {
            Resolution.AppendLineIfNotEmpty();

            return this;
        }

        public DiagnosticResultBuilder AppendResolutionLine(string resolution)
        {
            Resolution.AppendLineIfNotEmpty();
            Resolution.Append(resolution);

            return this;
        }

        /// <summary>
        /// Reads the backing fields rather than the lazy properties, so an explanation or
        /// resolution never touched comes out null instead of empty; KnowledgeBaseId is copied and
        /// all other result fields keep their defaults.
        /// </summary>
        public DiagnosticResult Build()
        {
            return new DiagnosticResult
            {
                CurrentStatus = Status,
                Explanation = _explanation?.ToString(),
                Resolution = _resolution?.ToString(),
                KnowledgeBaseId = KnowledgeBaseId
            };
        }

        public static DiagnosticResultBuilder New()
        {
            return new DiagnosticResultBuilder();
        }

        public static DiagnosticResultBuilder Success()
        {
            return new DiagnosticResultBuilder().SetStatus(DiagnosticStatus.Success);
        }

        public static DiagnosticResultBuilder Warning()
        {
            return new DiagnosticResultBuilder().SetStatus(DiagnosticStatus.Warning);
        }

        public static DiagnosticResultBuilder Failure()
        {
            return new DiagnosticResultBuilder().SetStatus(DiagnosticStatus.Failure);
        }

        public static DiagnosticResultBuilder Unknown()
        {
            return new DiagnosticResultBuilder().SetStatus(DiagnosticStatus.Unknown);
        }
    }
}
