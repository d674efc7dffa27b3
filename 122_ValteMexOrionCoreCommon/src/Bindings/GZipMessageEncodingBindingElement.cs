using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;

namespace ValteMex.Orion.Core.Common.Bindings
{
	/// <summary>
	/// Message encoding that gzips what an inner encoding (text unless given) writes, and ungzips
	/// before the inner encoding reads. Exported in policy so that the importer can put it back.
	/// </summary>
	public sealed class GZipMessageEncodingBindingElement : MessageEncodingBindingElement, IPolicyExportExtension
	{
		public GZipMessageEncodingBindingElement()
			: this(new TextMessageEncodingBindingElement())
		{
		}

		public GZipMessageEncodingBindingElement(MessageEncodingBindingElement messageEncoderBindingElement)
		{
			InnerMessageEncodingBindingElement = messageEncoderBindingElement;
		}

		public MessageEncodingBindingElement InnerMessageEncodingBindingElement { get; set; }

		public override MessageVersion MessageVersion
		{
			get { return InnerMessageEncodingBindingElement.MessageVersion; }
			set { InnerMessageEncodingBindingElement.MessageVersion = value; }
		}

		public override MessageEncoderFactory CreateMessageEncoderFactory()
		{
			return new GZipMessageEncoderFactory(InnerMessageEncodingBindingElement.CreateMessageEncoderFactory());
		}

		public override BindingElement Clone()
		{
			return new GZipMessageEncodingBindingElement((MessageEncodingBindingElement)InnerMessageEncodingBindingElement.Clone());
		}

		public override T GetProperty<T>(BindingContext context)
		{
			if (typeof(T) == typeof(XmlDictionaryReaderQuotas))
				return InnerMessageEncodingBindingElement.GetProperty<T>(context);
			return base.GetProperty<T>(context);
		}

		public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			context.BindingParameters.Add(this);
			return context.BuildInnerChannelFactory<TChannel>();
		}

		public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			context.BindingParameters.Add(this);
			return context.BuildInnerChannelListener<TChannel>();
		}

		public override bool CanBuildChannelListener<TChannel>(BindingContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			context.BindingParameters.Add(this);
			return context.CanBuildInnerChannelListener<TChannel>();
		}

		void IPolicyExportExtension.ExportPolicy(MetadataExporter exporter, PolicyConversionContext policyContext)
		{
			if (policyContext == null) throw new ArgumentNullException(nameof(policyContext));
			var document = new XmlDocument();
			policyContext.GetBindingAssertions().Add(document.CreateElement(
				GZipMessageEncodingPolicyConstants.GZipEncodingPrefix,
				GZipMessageEncodingPolicyConstants.GZipEncodingName,
				GZipMessageEncodingPolicyConstants.GZipEncodingNamespace));
		}

		private sealed class GZipMessageEncoderFactory : MessageEncoderFactory
		{
			private readonly MessageEncoder encoder;

			public GZipMessageEncoderFactory(MessageEncoderFactory innerFactory)
			{
				encoder = new GZipMessageEncoder(innerFactory.Encoder);
			}

			public override MessageEncoder Encoder => encoder;

			public override MessageVersion MessageVersion => encoder.MessageVersion;
		}

		private sealed class GZipMessageEncoder : MessageEncoder
		{
			private const string GZipContentType = "application/x-gzip";
			private readonly MessageEncoder innerEncoder;

			public GZipMessageEncoder(MessageEncoder innerEncoder)
			{
				this.innerEncoder = innerEncoder ?? throw new ArgumentNullException(nameof(innerEncoder));
			}

			public override string ContentType => GZipContentType;

			public override string MediaType => GZipContentType;

			public override MessageVersion MessageVersion => innerEncoder.MessageVersion;

			public override bool IsContentTypeSupported(string contentType)
			{
				return contentType == GZipContentType || innerEncoder.IsContentTypeSupported(contentType);
			}

			public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
			{
				byte[] decompressed;
				using (var input = new MemoryStream(buffer.Array, buffer.Offset, buffer.Count))
				using (var gzip = new GZipStream(input, CompressionMode.Decompress))
				using (var output = new MemoryStream())
				{
					gzip.CopyTo(output);
					decompressed = output.ToArray();
				}
				bufferManager.ReturnBuffer(buffer.Array);

				var pooled = bufferManager.TakeBuffer(decompressed.Length);
				Buffer.BlockCopy(decompressed, 0, pooled, 0, decompressed.Length);
				var message = innerEncoder.ReadMessage(new ArraySegment<byte>(pooled, 0, decompressed.Length), bufferManager);
				message.Properties.Encoder = this;
				return message;
			}

			public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
			{
				var gzip = new GZipStream(stream, CompressionMode.Decompress, true);
				return innerEncoder.ReadMessage(gzip, maxSizeOfHeaders);
			}

			public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
			{
				var inner = innerEncoder.WriteMessage(message, maxMessageSize, bufferManager, 0);
				byte[] compressed;
				using (var output = new MemoryStream())
				{
					using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
						gzip.Write(inner.Array, inner.Offset, inner.Count);
					compressed = output.ToArray();
				}
				bufferManager.ReturnBuffer(inner.Array);

				var buffer = bufferManager.TakeBuffer(messageOffset + compressed.Length);
				Buffer.BlockCopy(compressed, 0, buffer, messageOffset, compressed.Length);
				return new ArraySegment<byte>(buffer, messageOffset, compressed.Length);
			}

			public override void WriteMessage(Message message, Stream stream)
			{
				using (var gzip = new GZipStream(stream, CompressionMode.Compress, true))
					innerEncoder.WriteMessage(message, gzip);
				stream.Flush();
			}
		}
	}
}
