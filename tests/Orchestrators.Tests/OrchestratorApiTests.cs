using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValteMex.Orion.Core.Common.MacroParsing;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Orchestrators.VeloCloud.Api;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using Xunit;

namespace Orchestrators.Tests
{
    /// <summary>
    /// The Meraki and VeloCloud API clients, resolved from their parts' containers as the pollers
    /// resolve them, against an HTTPS server on 127.0.0.1 that the settings store points them at.
    /// </summary>
    [Collection(Orchestrator.Collection)]
    public class OrchestratorApiTests : IClassFixture<OrchestratorApiTests.Orchestrator>
    {
        private readonly Orchestrator server;

        public OrchestratorApiTests(Orchestrator server)
        {
            this.server = server;
        }

        private static ICacheTimeToLiveProvider Inventory(ICacheTimeToLiveSettings settings)
            => new CacheTimeToLiveProviderFactory(settings).GetCacheTimeToLiveProvider(CacheTimeToLiveType.Inventory);

        [Fact]
        public async Task MerakiClientReadsOrganizationsNetworksAndDevicesWithItsApiKey()
        {
            var factory = ValteMex.Orion.Orchestrators.Meraki.Api.IoC.Container.GetContainer().Resolve<IClientAPIFactory>();
            var client = factory.CreateClientAPI("good-key", "o1", Inventory(OrchestratorsMerakiSettings.Instance), null);

            var organizations = await client.GetOrganizationsAsync();
            Assert.Equal("Org One", organizations.Single().Name);
            Assert.Equal("N_1", (await client.GetNetworksAsync("o1")).Single().Id);
            var device = (await client.GetOrganizationDevicesAsync("o1")).Single();
            Assert.Equal(("Q2XX-0001", "MX68"), (device.Serial, device.Model));

            // Within the inventory time to live the same request is answered from the cache.
            var hits = server.Hits("/api/v1/organizations/");
            await client.GetOrganizationsAsync();
            Assert.Equal(hits, server.Hits("/api/v1/organizations/"));

            // A key the cloud refuses: its error body is no list of organizations.
            var refused = factory.CreateClientAPI("bad-key", "o1", Inventory(OrchestratorsMerakiSettings.Instance), null);
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => refused.GetOrganizationsAsync());
            Assert.Equal("Invalid content", error.Message);
        }

        [Fact]
        public async Task VeloCloudClientLogsInKeepsItsSessionAndStopsAtTheRateLimit()
        {
            var factory = ValteMex.Orion.Orchestrators.VeloCloud.Api.IoC.Container.GetContainer().Resolve<IClientApiFactory>();

            // A token the orchestrator refuses.
            var tokenClient = factory.CreateClientApi(Inventory(OrchestratorsVeloCloudSettings.Instance), "127.0.0.1", null, null, "expired-token");
            Assert.False(await tokenClient.TryAuthenticate());

            var client = factory.CreateClientApi(Inventory(OrchestratorsVeloCloudSettings.Instance), "127.0.0.1", "admin", "secret", null);
            var edges = (await client.GetAllEdgeDetailsAsync()).ToList();
            Assert.Equal(new[] { 7 }, edges.Select(e => e.Id));
            Assert.True(client.IsLoggedIn());
            Assert.Equal(42, (await client.GetEnterpriseDetailsAsync()).Id);
            // One login: the second call went with the session cookie kept from the first.
            Assert.Equal(1, server.Hits("/portal/rest/login/enterpriseLogin"));

            // The settings allow four requests an hour to this orchestrator; the fifth is refused.
            var limited = await Assert.ThrowsAsync<Exception>(() => client.GetSystemVersionInfo());
            Assert.Contains("VeloCloud's limit for '4'", limited.Message);
        }

        [Fact]
        public void CoreLoaderFindsTheOrchestratorTypeFormatter()
        {
            var formatter = MEFDataFormatterProvider.Instance.GetDataFormatters().Single(f => f.ID == "OrchestratorType");

            Assert.Equal("VeloCloud", formatter.Evaluate("Int", "2"));
            Assert.Equal("Unknown", formatter.Evaluate("Int", "7"));
        }

        /// <summary>
        /// The orchestrators' side: Meraki's cloud API and a VeloCloud orchestrator over HTTPS with a
        /// certificate made for this run (Mono's HttpListener takes it from its httplistener folder),
        /// which this machine trusts while the tests run. Each test class has its own, on a port of its own;
        /// the classes of the collection run one after the other (the settings store points at one).
        /// </summary>
        public class Orchestrator : IDisposable
        {
            public const string Collection = "orchestrators on 127.0.0.1";

            private readonly HttpListener listener = new HttpListener();
            private readonly Dictionary<string, int> hits = new Dictionary<string, int>();
            private readonly string settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "settings.json");
            private readonly string previousSettings;
            private readonly object trustedRoots;
            private readonly object certificate;
            private readonly string certificateFiles;
            private readonly IDisposable settingsLock = Shared.MachineFileLock.TakeSettings();

            public Orchestrator() : this(4)
            {
            }

            protected Orchestrator(int veloCloudRequestsLimit)
            {
                var port = global::Shared.FreePort.OnLoopback();
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
                Directory.CreateDirectory(folder);
                certificateFiles = Path.Combine(folder, port.ToString());
                using (var makecert = Process.Start(new ProcessStartInfo("makecert", $"-r -n \"CN=127.0.0.1\" -sv \"{folder}/{port}.pvk\" \"{folder}/{port}.cer\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    makecert.StandardOutput.ReadToEnd();
                    makecert.WaitForExit();
                }

                // Mono's TLS reads trusted roots from its own user store.
                var monoSecurity = System.Reflection.Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                var stores = monoSecurity.GetType("Mono.Security.X509.X509StoreManager").GetProperty("NewCurrentUser").GetValue(null);
                trustedRoots = stores.GetType().GetProperty("TrustedRoot").GetValue(stores);
                certificate = Activator.CreateInstance(monoSecurity.GetType("Mono.Security.X509.X509Certificate"), File.ReadAllBytes($"{folder}/{port}.cer"));
                trustedRoots.GetType().GetMethod("Import", new[] { certificate.GetType() }).Invoke(trustedRoots, new[] { certificate });

                // The host's part: the settings store points both clients at this machine.
                Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
                previousSettings = File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : null;
                var settings = previousSettings != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(previousSettings) : new Dictionary<string, string>();
                settings["Orchestrators.Meraki.MerakiCloudHostname"] = "127.0.0.1";
                settings["Orchestrators.Meraki.HttpPort"] = port.ToString();
                // Meraki's limiter (5 a second, 2 tries) gave up under load in a CI run, failing a poll: no test here counts its requests.
                settings["Orchestrators.Meraki.RequestsLimit"] = "0";
                settings["Orchestrators.VeloCloud.HttpPort"] = port.ToString();
                settings["Orchestrators.VeloCloud.RequestsLimit"] = veloCloudRequestsLimit.ToString();
                settings["Orchestrators.VeloCloud.RequestsLimitationPeriod"] = "01:00:00";
                settings["Orchestrators.VeloCloud.RequestRetries"] = "0";
                File.WriteAllText(settingsFile, JsonConvert.SerializeObject(settings));
                for (var i = 0; i < 100 && (OrchestratorsMerakiSettings.Instance.HttpPort != port || OrchestratorsVeloCloudSettings.Instance.HttpPort != port); i++)
                {
                    Thread.Sleep(100);
                }

                listener.Prefixes.Add($"https://127.0.0.1:{port}/");
                listener.Start();
                Task.Run(Serve);
            }

            public void Dispose()
            {
                listener.Close();
                trustedRoots.GetType().GetMethod("Remove", new[] { certificate.GetType() }).Invoke(trustedRoots, new[] { certificate });
                File.Delete(certificateFiles + ".cer");
                File.Delete(certificateFiles + ".pvk");
                File.WriteAllText(settingsFile, previousSettings ?? "{}"); // kept, so other writers' changes reach the stores that watch it
                settingsLock.Dispose();
            }

            public int Hits(string path)
            {
                lock (hits)
                {
                    return hits.TryGetValue(path, out var count) ? count : 0;
                }
            }

            private async Task Serve()
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var request = context.Request;
                    lock (hits)
                    {
                        hits[request.Url.AbsolutePath] = Hits(request.Url.AbsolutePath) + 1;
                    }

                    var (status, body) = Answer(request, context.Response);
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            private static (int, string) Answer(HttpListenerRequest request, HttpListenerResponse response)
            {
                var path = request.Url.AbsolutePath;
                if (path.StartsWith("/api/v1/"))
                {
                    if (request.Headers["X-Cisco-Meraki-API-Key"] != "good-key")
                    {
                        return (401, "{\"errors\":[\"Invalid API key\"]}");
                    }

                    switch (path)
                    {
                        case "/api/v1/organizations/": return (200, "[{\"id\":\"o1\",\"name\":\"Org One\"}]");
                        case "/api/v1/organizations/o1/networks": return (200, "[{\"id\":\"N_1\",\"organizationId\":\"o1\",\"name\":\"Branch\"}]");
                        case "/api/v1/organizations/o1/devices":
                            return (200, request.Url.Query.Contains("startingAfter=0000-0000-0000")
                                ? "[{\"serial\":\"Q2XX-0001\",\"model\":\"MX68\",\"networkId\":\"N_1\",\"lanIp\":\"10.0.0.1\"}]" : "[]");
                        // Organization o2 (SdWanPollersTests): an MX64 appliance and its neighbour, an MX64 on 10.0.0.3.
                        case "/api/v1/organizations/o2/devices/statuses":
                            return (200, "[{\"serial\":\"Q2XX-0002\",\"model\":\"MX64\",\"networkId\":\"N_2\",\"name\":\"Branch\",\"mac\":\"00:18:0a:00:00:02\",\"lanIp\":\"10.0.0.1\"}," +
                                "{\"serial\":\"Q2XX-0003\",\"model\":\"MX64\",\"networkId\":\"N_2\",\"name\":\"Hub\",\"mac\":\"aa:bb:cc:00:11:22\",\"lanIp\":\"10.0.0.3\"}]");
                        case "/api/v1/networks/N_2/appliance/vlans": return (200, "[{\"id\":10,\"name\":\"Data\"},{\"id\":20,\"name\":\"Voice\"}]");
                        case "/api/v1/networks/N_2/appliance/ports":
                            return (200, "[{\"number\":3,\"enabled\":true,\"type\":\"access\",\"vlan\":10},{\"number\":4,\"enabled\":false,\"type\":\"access\",\"vlan\":10}," +
                                "{\"number\":5,\"enabled\":true,\"type\":\"trunk\",\"vlan\":20}]");
                        case "/api/v1/organizations/o2/appliance/uplink/statuses":
                            return (200, "[{\"serial\":\"Q2XX-0002\",\"model\":\"MX64\",\"networkId\":\"N_2\",\"uplinks\":[{\"interface\":\"wan1\"}]}]");
                        case "/api/v1/devices/Q2XX-0002/lldpCdp":
                            return (200, "{\"ports\":{\"port3\":{\"cdp\":{\"sourcePort\":\"port3\",\"deviceId\":\"aabbcc001122\",\"portId\":\"port2\",\"address\":\"10.0.0.3\"}," +
                                "\"lldp\":{\"sourcePort\":\"port3\",\"systemName\":\"Meraki MX64 - Hub\",\"portId\":\"port2\",\"managementAddress\":\"10.0.0.3\"}}}}");
                    }
                }
                else if (path == "/portal/rest/login/enterpriseLogin")
                {
                    var login = JsonConvert.DeserializeObject<Dictionary<string, string>>(new StreamReader(request.InputStream).ReadToEnd());
                    if (login["username"] == "admin" && login["password"] == "secret")
                    {
                        response.AppendHeader("Set-Cookie", "velocloud.session=s3ss10n; Path=/");
                    }

                    return (200, "");
                }
                else if (path.StartsWith("/portal/rest/"))
                {
                    if (request.Headers["Authorization"] == "Token expired-token")
                    {
                        return (200, "{\"id\":1,\"error\":{\"code\":-32000,\"message\":\"tokenError [expired]\"}}");
                    }

                    if (request.Cookies["velocloud.session"]?.Value != "s3ss10n")
                    {
                        return (200, "{\"id\":1,\"error\":{\"code\":-32000,\"message\":\"Not logged in\"}}");
                    }

                    switch (path)
                    {
                        case "/portal/rest/enterprise/getEnterpriseEdges": return (200, "[{\"id\":7,\"enterpriseId\":42,\"activationState\":\"ACTIVATED\"}]");
                        case "/portal/rest/enterprise/getEnterprise": return (200, "{\"id\":42,\"logicalId\":\"e-42\"}");
                        case "/portal/rest/system/getVersionInfo": return (200, "{\"version\":\"4.5.0\"}");
                        case "/portal/rest/edge/getEdgeConfigurationModules":
                            return (200, "{\"deviceSettings\":{\"data\":{\"lan\":{\"networks\":[{\"vlanId\":10,\"name\":\"Corporate\",\"disabled\":false},{\"vlanId\":20,\"name\":\"Guest\",\"disabled\":true}]," +
                                "\"interfaces\":[{\"name\":\"GE3\",\"type\":\"wired\",\"disabled\":false,\"portMode\":\"access\",\"vlanIds\":[10]},{\"name\":\"GE4\",\"type\":\"wired\",\"disabled\":true,\"portMode\":\"trunk\",\"vlanIds\":[10,20]}]}}}}");
                    }
                }

                return (404, "{}");
            }
        }
    }
}
