// Stand-in for the licensing web service / licence server (LARW ILicensingGen3Webservice over SOAP 1.1 and 1.2):
// it refuses every request with a SOAP fault and never issues a licence.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class LicensingServer : IDisposable
    {
        private const string RefusalMessage = "The licensing server refused the request.";
        private readonly HttpListener listener = new HttpListener();

        /// <param name="port">0 takes a free port.</param>
        public LicensingServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            // Any host name: clients also come here through their proxy setting (absolute-URI requests for the fixed host).
            listener.Prefixes.Add("http://*:" + port + "/");
        }

        public int Port { get; }

        /// <summary>The address for an endpoint setting (SW_LICENSING_ENDPOINT).</summary>
        public string Url => "http://127.0.0.1:" + Port + "/larw";

        public LicensingServer Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "LicensingServer" }.Start();
            return this;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Refuse(context); }
                catch (Exception e) { Console.Error.WriteLine(e.Message); }
            }
        }

        // Answers in the request's SOAP version (1.2: application/soap+xml, else 1.1: text/xml), HTTP 500.
        private static void Refuse(HttpListenerContext context)
        {
            var request = context.Request;
            using (var reader = new StreamReader(request.InputStream))
                reader.ReadToEnd();
            Console.WriteLine("{0} {1} -> refused", request.HttpMethod, request.RawUrl);
            bool soap12 = (request.ContentType ?? "").StartsWith("application/soap+xml");
            string envelope = soap12
                ? "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\"><s:Body><s:Fault><s:Code><s:Value>s:Receiver</s:Value></s:Code>"
                  + "<s:Reason><s:Text xml:lang=\"en\">" + RefusalMessage + "</s:Text></s:Reason></s:Fault></s:Body></s:Envelope>"
                : "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault><faultcode>s:Server</faultcode>"
                  + "<faultstring>" + RefusalMessage + "</faultstring></s:Fault></s:Body></s:Envelope>";
            var bytes = Encoding.UTF8.GetBytes(envelope);
            var response = context.Response;
            response.StatusCode = 500;
            response.ContentType = (soap12 ? "application/soap+xml" : "text/xml") + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public static void Main(string[] args)
        {
            using (var server = new LicensingServer(args.Length > 0 ? int.Parse(args[0]) : 8733).Start())
            {
                Console.WriteLine("Licensing server stand-in: refusing every request on port {0} ({1}).", server.Port, server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
