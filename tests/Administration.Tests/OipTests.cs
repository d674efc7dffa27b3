using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Win32;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Utils;
using ValteMex.OrionImprovement.Client;
using Xunit;

namespace Administration.Tests
{
    [Collection("OIP registry")]
    public class OipTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> posted = new ConcurrentDictionary<string, string>();
        private readonly string prefix;

        public OipTests()
        {
            prefix = $"http://127.0.0.1:{(global::Shared.FreePort.OnLoopback())}/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        // The improvement program's upload server: keeps each posted body.
        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    posted[context.Request.Url.AbsolutePath] = reader.ReadToEnd();
                }
                var reply = Encoding.UTF8.GetBytes("{}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        // The admin host's part: typed factories, the options and host configuration, the utilities' and 025's installers.
        private IWindsorContainer CreateContainer(Options options, HostConfiguration hostConfiguration)
        {
            var container = new WindsorContainer();
            container.AddFacility<TypedFactoryFacility>();
            container.Register(Component.For<IOptions>().Instance(options), Component.For<IHostConfiguration>().Instance(hostConfiguration));
            container.Install(new UtilsInstaller(), new CommonInstaller(options, hostConfiguration, "example.local", false));
            // A source already stored where it is read (Windows redirects the 32-bit service's write there; Mono
            // does not).
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\ValteMex\Orion\Improvement"))
            {
                key.SetValue("IsExternal", "False");
            }
            return container;
        }

        [Fact]
        public void ContainerResolvesHandlerThatSendsTimedEventWithSystemDescription()
        {
            var options = new Options { OipEndpointBaseUrl = prefix, OipOptIn = true };
            var hostConfiguration = new HostConfiguration();
            using (var container = CreateContainer(options, hostConfiguration))
            {
                container.Resolve<IOipHandler>();
                var timer = container.Resolve<IOipTimerFactory>().Create();
                timer.Start();
                timer.Stop(OipStrings.InstallationHeader, "Core installed");

                Assert.True(hostConfiguration.IsOipChecked);
                Assert.Contains($"\"installSessionId\":\"{OipClient.Instance.SessionID}\"", posted["/api/systemdescription"]);
                Assert.EndsWith(",OrionFalconInstallerName,InstallationHeader,Core installed,True,0", File.ReadAllLines(OipClient.Instance.EventsFile)[1]);
            }
        }

        [Fact]
        public void EventsWaitInQueueUntilUserOptsIn()
        {
            var options = new Options { OipEndpointBaseUrl = prefix, OipOptIn = false };
            using (var container = CreateContainer(options, new HostConfiguration()))
            {
                var handler = container.Resolve<IOipHandler>();
                handler.SendEvent(OipStrings.InstallationHeader, "queued", true);
                Assert.False(File.Exists(OipClient.Instance.EventsFile));
                Assert.False(posted.ContainsKey("/api/systemdescription"));

                handler.SetOipOptIn(true);

                Assert.EndsWith(",InstallationHeader,queued,True,0", File.ReadAllLines(OipClient.Instance.EventsFile)[1]);
                Assert.True(posted.ContainsKey("/api/systemdescription"));
            }
        }

        public void Dispose()
        {
            listener.Close();
            Environment.SetEnvironmentVariable(OipClient.UploadServerRootVariable, null);
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\ValteMex\Orion\Improvement", true))
            {
                key?.DeleteValue("IsExternal", false);
            }
        }
    }
}
