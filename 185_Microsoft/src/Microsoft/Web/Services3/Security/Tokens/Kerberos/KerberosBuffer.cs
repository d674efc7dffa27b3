/*
 * Allocates an unmanaged block of the requested size and, on Dispose or finalization, reads its
 * start as a SecBufferDesc followed directly by a SecBuffer, frees that SecBuffer's pvBuffer with
 * FreeContextBuffer, then frees the block itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace Microsoft.Web.Services3.Security.Tokens.Kerberos
{
	// CAS: doesn't descend from System.Runtime.ConstrainedExecution.CriticalFinalizerObject that would make us fully conformant
	internal abstract class KerberosBuffer : IDisposable
	{
		private bool _disposed = false;
		private IntPtr _buffer = IntPtr.Zero;

		public KerberosBuffer(int size)
		{
			this._buffer = Marshal.AllocHGlobal(size);
		}

		~KerberosBuffer()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		private unsafe void Dispose(bool disposing)
		{
			if (!this._disposed)
			{
				lock (this)
				{
					// Checked again under the lock so two threads disposing at once free the
					// memory only once.
					if (!this._disposed)
					{
						if (this._buffer != IntPtr.Zero)
						{
							try
							{
								SecBufferDesc* descriptor = (SecBufferDesc*)(void*)this._buffer;
								SecBuffer* buffer = (SecBuffer*)(descriptor + 1);

								if (buffer->pvBuffer != IntPtr.Zero)
									NativeMethods.FreeContextBuffer(buffer->pvBuffer);
							}
							finally
							{
								// In finally so the block is freed even if FreeContextBuffer
								// throws.
								Marshal.FreeHGlobal(this._buffer);
								this._buffer = IntPtr.Zero;
							}
							this._disposed = true;
							if (disposing)
								GC.SuppressFinalize(this);
						}
					}
				}
			}
		}

		public IntPtr Buffer
		{
			get { return this._buffer; }
		}
	}
}
