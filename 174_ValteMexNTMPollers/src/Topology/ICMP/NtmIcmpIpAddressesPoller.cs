/*
 * Adds optional subnet mask discovery to the base ICMP address poller. DoPoll copies each address
 * from the base result into a dictionary with no mask. When the PollICMPAddressMask setting is
 * true, it sends an ICMP address mask request to each IPv4 address over a raw socket and stores
 * the mask from any matching reply. IcmpPacket builds and checksums the request and parses the
 * reply, which it reads as starting with a 20-byte IPv4 header.
 */
using System;
using System.Net;
using System.Net.Sockets;
using ValteMex.NTM.Pollers.Topology.Results;
using System.Configuration;
using System.Reflection;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses;
using ValteMex.Orion.Core.Pollers.Node.Results;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.ICMP
{
    public class NtmIcmpIpAddressesPoller : ICMPIPAddressesPoller
    {
		public const string PollerType = "N.IPAddress.ICMP.NtmGeneric";

		public override PollerDescription Description
		{
			get { return new PollerDescription
					{
						PollerType = PollerType,
						ResultType = typeof (NtmIPAddressesResults).Name
					}; }
		}

        protected override PollerResultBase DoPoll()
        {
            var ipAddresses = base.DoPoll() as IPAddressesResults;

			NtmIPAddressesResults ntmIpAddressesResults = new NtmIPAddressesResults();

			if (ipAddresses.Outcome == ResultState.Successful)
            {
				ntmIpAddressesResults.Outcome = ResultState.Successful;

                foreach (NodeIPAddress ipAddress in ipAddresses.NodeIPAddresses)
                {
                    // Every address starts with a null value, so an address with no reply, or any
                    // address when masks polling is off, stays in the result as null. Add throws
                    // ArgumentException if the base result lists the same address twice.
                    ntmIpAddressesResults.SubnetsAndIndexes.Add(ipAddress.IPAddress, null);
                }

	            if (EnableMasksPolling())
	            {
		            foreach (NodeIPAddress ipAddress in ipAddresses.NodeIPAddresses)
		            {
			            if (IPAddress.Parse(ipAddress.IPAddress).AddressFamily == AddressFamily.InterNetwork)
			            {
				            try
				            {
					            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp))
					            {
						            var ep = new IPEndPoint(IPAddress.Parse(ipAddress.IPAddress), 0);
						            EndPoint remote = ep;

						            var packet = new IcmpPacket();
						            packet.Type = 0x11;
						            packet.Code = 0;
						            packet.CheckSum = 0;
						            // Each little-endian int contributes its first two bytes to
						            // the identifier and sequence fields; bytes 4 to 7, the mask
						            // field, are left zero.
						            Buffer.BlockCopy(BitConverter.GetBytes(1), 0, packet.Message, 0, 2);
						            Buffer.BlockCopy(BitConverter.GetBytes(1), 0, packet.Message, 2, 2);
						            Buffer.BlockCopy(BitConverter.GetBytes(0), 0, packet.Message, 4, 4);

						            packet.MessageSize = 8;

						            var packetSize = packet.MessageSize + 4;
						            var checkSum = packet.GetChecksum();
						            packet.CheckSum = checkSum;

						            // ReceiveFrom waits at most 3000 ms; a timeout raises
						            // SocketException, which the catch below swallows, so that
						            // address keeps its null value.
						            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 3000);
						            socket.SendTo(packet.GetBytes(), packetSize, SocketFlags.None, ep);

						            var buffer = new byte[1024];
						            var receivedBytes = socket.ReceiveFrom(buffer, ref remote);

						            var ntmIcmpPacketResponse = new IcmpPacket(buffer, receivedBytes);
						            // A reply counts only if it is an address mask reply and came
						            // from the address that was probed.
						            if (ntmIcmpPacketResponse.Type == 0x12 && ((IPEndPoint)remote).Address.Equals(ep.Address))
						            {
							            // The mask bytes keep wire order, so on a little-endian
							            // host the bytes 255,255,255,0 are read as 0x00FFFFFF and
							            // print as 255.255.255.0.
							            var subnetMask = new IPAddress(BitConverter.ToUInt32(ntmIcmpPacketResponse.Message, 4));

							            ntmIpAddressesResults.SubnetsAndIndexes[ipAddress.IPAddress] = new Tuple<string, int?>(subnetMask.ToString(), null);
						            }
					            }
				            }
				            catch (SocketException)
				            {
					            // ignore since it is not a fatal error
				            }
			            }
		            }
	            }
            }
            else
            {
				ntmIpAddressesResults.Outcome = ipAddresses.Outcome;
	            ntmIpAddressesResults.Error = ipAddresses.Error;
            }

            return ntmIpAddressesResults;
        }

		private bool EnableMasksPolling()
		{
			Configuration config;

			try
			{
				var execPath = Assembly.GetCallingAssembly().CodeBase;
				if (execPath.StartsWith(@"file:///"))
				{
					execPath = execPath.Substring(8);
				}

				config = ConfigurationManager.OpenExeConfiguration(execPath);
			}
			catch (Exception)
			{
				config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			}

			// The setting is read on every poll and must exist and parse as true or false, in any
			// case; a missing key or any other text makes this throw.
			return bool.Parse(config.AppSettings.Settings["PollICMPAddressMask"].Value);
		}

        private class IcmpPacket
        {
            public byte Type { get; set; }
            public byte Code { get; set; }
            public ushort CheckSum { get; set; }
            public int MessageSize { get; set; }
            public byte[] Message { get; set; }

            public IcmpPacket()
            {
                Message = new byte[1024];
            }

            public IcmpPacket(byte[] data, int size)
                :this()
            {
                // The first 20 bytes are skipped as the IPv4 header, so a 32-byte reply yields an
                // 8-byte message copied from offset 24.
                Type = data[20];
                Code = data[21];
                CheckSum = BitConverter.ToUInt16(data, 22);
                MessageSize = size - 24;
                Buffer.BlockCopy(data, 24, Message, 0, MessageSize);
            }

            public byte[] GetBytes()
            {
                // The array holds MessageSize + 9 bytes; the checksum loop reads MessageSize + 8
                // of them and SendTo sends only MessageSize + 4, so the trailing bytes stay zero.
                var data = new byte[MessageSize + 9];
                Buffer.BlockCopy(BitConverter.GetBytes(Type), 0, data, 0, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(Code), 0, data, 1, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(CheckSum), 0, data, 2, 2);
                Buffer.BlockCopy(Message, 0, data, 4, MessageSize);

                return data;
            }

            public ushort GetChecksum()
            {
                uint checkSum = 0;
                var data = GetBytes();
                var packetSize = MessageSize + 8;
                var index = 0;

                while (index < packetSize)
                {
                    // Words are summed in host byte order; CheckSum is still 0 when this runs, so
                    // that field adds nothing to the sum.
                    checkSum += Convert.ToUInt32(BitConverter.ToUInt16(data, index));
                    index += 2;
                }

                // Carries are folded back twice and the result is inverted: a sum of 0x1FFFE folds
                // to 0xFFFF, which gives a checksum of 0.
                checkSum = (checkSum >> 16) + (checkSum & 0xffff);
                checkSum += (checkSum >> 16);
                return (ushort)~checkSum;
            }
        }
    }
}
