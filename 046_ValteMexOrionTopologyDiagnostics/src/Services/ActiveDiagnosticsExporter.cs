/*
 * Packs a set of results into an in-memory zip with two entries that share one base name: an
 * indented JSON document and an HTML report built by HtmlWriter. The results sequence is
 * enumerated once for each entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public sealed class ActiveDiagnosticsExporter : IActiveDiagnosticsExporter
    {
        public MemoryStream ExportResults(IEnumerable<ActiveDiagnosticResult> results, int sourceNodeId, int destinationNodeId)
        {
            // The base name is the local time on a 12-hour clock with an AM/PM marker, followed by
            // the two node ids, so exports for different node pairs made in the same second get
            // different names.
            var fileName = $"{DateTime.Now:yyyy-MM-dd_hh-mm-ss-tt}-{sourceNodeId}-{destinationNodeId}";

            var memoryStream = new MemoryStream();
            {
                // Passing leaveOpen as true keeps memoryStream usable after the archive is
                // disposed. Disposing the archive writes the zip's central directory, so the
                // stream is returned only after this block ends, with its Position at the end of
                // the data.
                using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                {
                    var jsonEntry = archive.CreateEntry(fileName + ".json");
                    using (var jsonStream = new StreamWriter(jsonEntry.Open()))
                    using (JsonWriter writer = new JsonTextWriter(jsonStream))
                    {
                        writer.Formatting = Formatting.Indented;
                        // Null properties, such as an absent Explanation, are omitted rather than
                        // written as null.
                        var serializer = new JsonSerializer { NullValueHandling = NullValueHandling.Ignore };
                        var output = new
                        {
                            Nodes = new
                            {
                                SourceNodeId = sourceNodeId
                                , DestinationNodeId = destinationNodeId
                            },
                            Results = results
                        };
                        serializer.Serialize(writer, output);
                    }

                    //create an html file with the same output
                    var htmlEntry = archive.CreateEntry(fileName + ".html");
                    using (var htmlStream = new StreamWriter(htmlEntry.Open()))
                    {
                        htmlStream.Write(HtmlWriter.Write(results, sourceNodeId, destinationNodeId));
                    }
                }

                return memoryStream;
            }
        }
    }
}
