using System.Collections.Generic;
using System.IO;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Provides methods to serialize and deserialize diagnostic results.
    /// </summary>
    public class DiagnosticSerializer
    {
        /// <summary>
        /// Serializes diagnostic results in nodes to text file.
        /// </summary>
        /// <param name="diagnosticSuiteNodes">Suites to serialize, including their diagnostic nodes.</param>
        /// <param name="path">Path to serialization file.</param>
        public void Serialize(IList<IDiagnosticSuiteNode> diagnosticSuiteNodes, string path)
        {
            var serializer = new JsonDiagnosticSerializer();

            // File.CreateText overwrites an existing file at the path.
            using (var tw = File.CreateText(path))
            {
                serializer.Serialize(diagnosticSuiteNodes, tw);
            }
        }

        /// <summary>
        /// Deserializes diagnostic suite nodes and diagnostic nodes with results from serialized file.
        /// </summary>
        /// <param name="path">Path to serialization file.</param>
        public IList<IDiagnosticSuiteNode> Deserialize(string path)
        {
            var serializer = new JsonDiagnosticSerializer();

            // The reader is disposed once deserialization returns, even if it throws.
            using (var vr = File.OpenText(path))
            {
                return serializer.Deserialize(vr);
            }
        }
    }
}
