using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ValteMex.Payload
{
    /// <summary>
    /// Appends command-line parameters to an installer as a payload: the installer's bytes, then the
    /// parameters as UTF-8 "name=value" lines, then the payload's length (4 bytes) and the signature.
    /// The result is read as one stream, so the installer is never held in memory.
    /// </summary>
    public static class InstallerPayloadWriter
    {
        public static readonly byte[] Signature = Encoding.ASCII.GetBytes("VMXPAYLD");

        public static Stream CreateStreamReader(Stream installer, IDictionary<string, string> parameters, bool autoClose)
        {
            if (installer == null) throw new ArgumentNullException(nameof(installer));
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));

            var payload = Encoding.UTF8.GetBytes(string.Concat(parameters.Select(p => p.Key + "=" + p.Value + "\n")));
            var trailer = new MemoryStream();
            trailer.Write(payload, 0, payload.Length);
            trailer.Write(BitConverter.GetBytes(payload.Length), 0, 4);
            trailer.Write(Signature, 0, Signature.Length);
            trailer.Position = 0;
            return new ConcatenatedStream(installer, trailer, autoClose);
        }

        private sealed class ConcatenatedStream : Stream
        {
            private readonly Stream first;
            private readonly Stream second;
            private readonly bool closeFirst;
            private long position;

            public ConcatenatedStream(Stream first, Stream second, bool closeFirst)
            {
                this.first = first;
                this.second = second;
                this.closeFirst = closeFirst;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                var read = first.Read(buffer, offset, count);
                if (read == 0)
                {
                    read = second.Read(buffer, offset, count);
                }

                position += read;
                return read;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    second.Dispose();
                    if (closeFirst)
                    {
                        first.Dispose();
                    }
                }

                base.Dispose(disposing);
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => position; set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
