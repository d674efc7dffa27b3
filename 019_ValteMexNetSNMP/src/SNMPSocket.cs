using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// UDP socket the manager sends requests from and receives replies on. Each received datagram
	/// is handed to the callback given to Init; IPv6 destinations use a second socket made by
	/// InitV6 on the same port.
	/// </summary>
	internal class SNMPSocket : ISNMPSocket
	{
		public delegate void RecvDataDelegate(ByteBuffer buffer);

		private readonly object _sync = new object();
		private Socket _socket;
		private Socket _socketV6;
		private RecvDataDelegate _callBack;
		private ushort _port;
		private bool _disposed;

		public bool Init(RecvDataDelegate callBack)
		{
			lock (_sync)
			{
				if (_disposed)
					return false;
				_callBack = callBack ?? throw new ArgumentNullException("callBack");
				if (_socket == null)
				{
					_socket = Open(AddressFamily.InterNetwork, IPAddress.Any, _port);
					_port = (ushort)((IPEndPoint)_socket.LocalEndPoint).Port;
				}
				return true;
			}
		}

		public bool IsReady()
		{
			return _socket != null && !_disposed;
		}

		/// <summary>Takes effect for a socket not yet opened by Init.</summary>
		public bool SetPort(ushort port)
		{
			lock (_sync)
			{
				if (_socket != null)
					return port == _port;
				_port = port;
				return true;
			}
		}

		public bool SupportsV6 => Socket.OSSupportsIPv6;

		public bool InitV6()
		{
			lock (_sync)
			{
				if (_socketV6 == null && SupportsV6 && !_disposed)
					_socketV6 = Open(AddressFamily.InterNetworkV6, IPAddress.IPv6Any, _port);
				return _socketV6 != null;
			}
		}

		public int GetActualPort()
		{
			return _port;
		}

		public bool SendData(ByteBuffer buffer, IPAddress ip, int port)
		{
			if (buffer == null || ip == null || !IsReady())
				return false;
			try
			{
				Socket socket = _socket;
				if (ip.AddressFamily == AddressFamily.InterNetworkV6)
				{
					if (!InitV6())
						return false;
					socket = _socketV6;
				}
				return socket.SendTo(buffer.Buffer, 0, buffer.DataSize, SocketFlags.None, new IPEndPoint(ip, port)) == buffer.DataSize;
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage(TraceLevel.Error.ToString(), "SNMPSocket send error: " + e.Message);
				return false;
			}
		}

		private Socket Open(AddressFamily family, IPAddress any, ushort port)
		{
			var socket = new Socket(family, SocketType.Dgram, ProtocolType.Udp);
			try
			{
				socket.ReceiveBufferSize = Math.Max(socket.ReceiveBufferSize, SNMPManager.GetDefaultMaximumReceiveBufferSize());
				socket.Bind(new IPEndPoint(any, port));
			}
			catch
			{
				socket.Dispose();
				throw;
			}
			BeginReceive(socket);
			return socket;
		}

		private void BeginReceive(Socket socket)
		{
			var data = new byte[SNMPManager.GetDefaultMaximumReceiveBufferSize()];
			EndPoint from = new IPEndPoint(socket.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
			try
			{
				socket.BeginReceiveFrom(data, 0, data.Length, SocketFlags.None, ref from, result => OnReceive(socket, data, result), null);
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void OnReceive(Socket socket, byte[] data, IAsyncResult result)
		{
			int count = 0;
			try
			{
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				count = socket.EndReceiveFrom(result, ref from);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			catch (SocketException e)
			{
				// An ICMP port unreachable from an earlier send ends one receive, not the socket.
				if (SNMPLog.IsLogEnabled("Verbose"))
					SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), "SNMPSocket receive error: " + e.SocketErrorCode);
			}
			if (_disposed)
				return;
			BeginReceive(socket);
			if (count > 0)
				_callBack?.Invoke(new ByteBuffer(count, data, count));
		}

		public void Dispose()
		{
			lock (_sync)
			{
				_disposed = true;
				_socket?.Close();
				_socketV6?.Close();
			}
		}
	}

	/// <summary>Makes the manager's UDP sockets.</summary>
	internal class SNMPSocketFactory : ISNMPSocketFactory
	{
		public ISNMPSocket CreateSocket()
		{
			return new SNMPSocket();
		}
	}
}
