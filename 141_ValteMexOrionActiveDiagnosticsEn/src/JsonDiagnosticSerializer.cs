/*
 * Writes diagnostic suite nodes to indented JSON and reads them back. Reading maps the
 * interface-typed node and result members to their concrete classes so Json.NET can build them,
 * then returns the suites as interface references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    internal class JsonDiagnosticSerializer
    {
        public void Serialize(IEnumerable<IDiagnosticSuiteNode> diagnosticSuiteNodes, TextWriter textWriter)
        {
            // Disposing the JsonTextWriter flushes it and, with Json.NET's default CloseOutput
            // setting, also closes the caller's textWriter.
            using (var writer = new JsonTextWriter(textWriter))
            {
                writer.Formatting = Formatting.Indented;

                var serializer = new JsonSerializer();
                serializer.Serialize(writer, diagnosticSuiteNodes);
            }
        }

        public IList<IDiagnosticSuiteNode> Deserialize(TextReader reader)
        {
            var serializer = new JsonSerializer();
            // Json.NET cannot create an interface, so each converter tells it which concrete class
            // to build wherever IDiagnosticNode or IDiagnosticResult is declared; Json.NET then
            // fills in the new object's properties.
            serializer.Converters.Add(new DiagnosticJsonConverter<IDiagnosticNode, DiagnosticNode>());
            serializer.Converters.Add(new DiagnosticJsonConverter<IDiagnosticResult, DiagnosticResult>());

            var da = serializer.Deserialize(reader, typeof(List<DiagnosticSuiteNode>));
            return ((List<DiagnosticSuiteNode>) da).Cast<IDiagnosticSuiteNode>().ToList();
        }

        private class DiagnosticJsonConverter<TBase, TConcrete> : CustomCreationConverter<TBase>
            where TConcrete : TBase, new()
        {
            public override TBase Create(Type objectType)
            {
                return new TConcrete();
            }
        }
    }
}
