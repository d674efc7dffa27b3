/*
 * Checks whether a VoIP endpoint answers SIP by sending an OPTIONS request over UDP from a fixed
 * local port and waiting briefly for any reply. DoPoll binds the listener, starts an asynchronous
 * receive, sends the packets, then waits on an event that the receive callback signals. The wait
 * and closing fields are shared between DoPoll and the callback, and a static lock lets only one
 * poll run at a time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.VoIP
{
    /// <summary>
    /// Sample UdpPoller Instantiation
    /// </summary>
    public class VoIPPoller : UdpPollerBase
    {
        public const string PollerType = "N.Roles.SNMP.VoIP";
        /// <summary>
        /// Static, so polls from every instance are serialised, which also keeps two listeners from
        /// binding ListenerPort at once.
        /// </summary>
        private static readonly object syncRoot = new object();
        private ManualResetEvent wait;
        /// <summary>
        /// Set once waiting ends, so a late receive callback stops signalling the event.
        /// </summary>
        private bool closing;

        protected override PollerResultBase CreateResultInstance()
        {
            return new VoIPPollerResult();
        }

        public override PollerDescription Description
        {
            get { return new PollerDescription {ResultType = typeof (VoIPPollerResult).Name, PollerType = PollerType}; }
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase settings)
        {
            lock (syncRoot)
            {
                wait = new ManualResetEvent(false);
                closing = false;
                // Starts as NonAvailable; only a received non-empty reply changes it.
                var result = new VoIPPollerResult {Outcome = ResultState.NonAvailable};
                try
                {
                    // Bound to ListenerPort in the target's address family, so replies sent to the
                    // port named in the Via header arrive here.
                    var listener = new UdpClient(GlobalSettings.ListenerPort, Settings.Target.AddressFamily);
                    listener.Client.SendTimeout = GlobalSettings.ClientTimeout;
                    using (listener)
                    {
                        // The receive is started before sending, so a fast reply is not missed.
                        var ar = listener.BeginReceive(ReceiveCallBack, false);

                        byte[] buffer = Encoding.ASCII.GetBytes(FormSip(Settings, GlobalSettings));
                        var target = new IPEndPoint(Settings.Target, Settings.TargetPort);

                        // With the defaults this sends 3 identical copies, then waits at most 3000
                        // ms.
                        for (int i = 0; i < GlobalSettings.PacketsToSend; i++)
                            listener.Send(buffer, buffer.Length, target);

                        wait.WaitOne(GlobalSettings.ClientTimeout);
                        closing = true;

                        if (ar.IsCompleted)
                        {
                            byte[] bytes = listener.EndReceive(ar, ref target);
                            if (bytes != null && bytes.Length > 0)
                            {
                                result.Outcome = ResultState.Success;
                                log.DebugFormat("VoIP polling successfull for {0}", Settings.Target);
                            }
                        } else
                        {
                            log.DebugFormat("VoIP polling not successfull for {0}", Settings.Target);
                            listener.Close();
                        }
                    }
                }
                catch (Exception oEx)
                {
                    // Any failure, such as the port already being in use or a DNS lookup error, is
                    // logged and leaves the result NonAvailable.
                    log.Warn("VoIP inventory was not successfull due to error.", oEx);
                } finally
                {
                    closing = true;
                    wait.Close();
                }
                return result;
            }
        }

        private void ReceiveCallBack(IAsyncResult ar)
        {
            // Signals only while DoPoll is still waiting; once closing is set the event may
            // already be closed.
            if (!closing)
                wait.Set();
        }

        /// <summary>
        /// The SIP protocol implementation
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="globalSettings"></param>
        /// <returns></returns>
        private string FormSip(UdpSettings settings, UdpGlobalSettings globalSettings)
        {
            // Builds the request headers line by line; the local IPv4 address and ListenerPort
            // tell the endpoint where to send its reply.
            var sb = new StringBuilder();
            var localIp = GetLocalIp();
            sb.AppendLine(string.Format("OPTIONS sip:{0} SIP/2.0", settings.Target));
            // The branch value starts with the z9hG4bK cookie SIP uses, followed by a GUID with
            // hyphens removed (32 hex digits).
            sb.AppendLine(string.Format("Via: SIP/2.0/UDP {0}:{1};branch=z9hG4bK{2}", localIp, globalSettings.ListenerPort, Guid.NewGuid().ToString().Replace("-", String.Empty)));
            sb.AppendLine("Max-Forwards: 70");
            sb.AppendLine(string.Format("To: <sip:{0}>", settings.Target));
            sb.AppendLine(string.Format("From: \"NTM\" <sip:NTM@{0}>;tag={1}", localIp, Guid.NewGuid().ToString().Replace("-", String.Empty)));
            sb.AppendLine(string.Format("Call-ID: {0}@{1}", Guid.NewGuid().ToString().Replace("-", String.Empty), localIp));
            sb.AppendLine(string.Format("CSeq: {0} OPTIONS", Guid.NewGuid().GetHashCode()));
            sb.AppendLine(string.Format("Contact: \"NTM\" <sip:NTM@{0}>", localIp));
            sb.AppendLine("Accept: application/sdp");
            sb.AppendLine("Content-Length: 0");
            // The blank line ends the header block; there is no body, matching Content-Length: 0.
            sb.AppendLine(string.Empty);

            return sb.ToString();
        }

        /// <summary>
        /// Returns local IP address
        /// </summary>
        /// <returns></returns>
        private IPAddress GetLocalIp()
        {
            foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    return ip;
            }
            return IPAddress.None;
        }
    }
}
