using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ValteMex.OrionImprovement.Client;
using Xunit;

namespace Improvement.Tests
{
    public class OipClientTests
    {
        // The upload server root setting points at a listener on 127.0.0.1 that keeps each posted body.
        [Fact]
        public void OptedInClientSendsSystemDescriptionAndEventsAndWritesTheCsvEventFile()
        {
            int port = global::Shared.FreePort.OnLoopback();
            var posted = new ConcurrentDictionary<string, string>();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        posted[context.Request.Url.AbsolutePath] = reader.ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes("{}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            });
            string folder = Path.Combine(Path.GetTempPath(), "oip-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable(OipClient.UploadServerRootVariable, $"http://127.0.0.1:{port}/");
            try
            {
                var client = new OipClient("session-1", folder);
                client.ApplyOptInFromUser(true);

                client.CollectSystemDescription();
                client.Event("Installer", "Start", "begin", true, 15);
                client.Event("Installer", "Finish", "done", false);
                client.FinishEventsTransmission();

                SystemDescription description = client.SystemDescription;
                Assert.Equal(Environment.OSVersion.VersionString, description.OSVersion);
                Assert.False(string.IsNullOrEmpty(description.OSName));
                Assert.Contains("(UTC", description.TimeZone);

                Assert.Contains("\"installSessionId\":\"session-1\"", posted["/api/systemdescription"]);
                Assert.Contains("\"OSVersion\":\"" + Environment.OSVersion.VersionString + "\"", posted["/api/systemdescription"]);
                Assert.Contains("\"EventName\":\"Finish\"", posted["/api/events"]);

                string[] lines = File.ReadAllLines(client.EventsFile);
                Assert.Equal(3, lines.Length);
                Assert.Equal("Timestamp,EventType,EventName,Message,Succeeded,DurationMs", lines[0]);
                Assert.EndsWith(",Installer,Start,begin,True,15", lines[1]);
                Assert.EndsWith(",Installer,Finish,done,False,0", lines[2]);
            }
            finally
            {
                Environment.SetEnvironmentVariable(OipClient.UploadServerRootVariable, null);
                listener.Close();
            }
        }
    }
}
