/*
 * Builds InformationServiceProxy connections that all share one ChannelProxy pool. The pool is
 * created from a server name, either certificate or user-name-and-password credentials, an
 * optional binding configuration name and an optional pool size. Each constructor creates the pool
 * and then calls ConfigurePool to set the pool's default behavior to WithoutBaseBehavior.
 * CreateConnection(userName) layers an impersonation wrapper over a plain connection. The factory
 * owns the pool and disposes it on Dispose, while the finalizer only marks the factory disposed.
 */
using System;

using ValteMex.Orion.Core.Common;

using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.InformationService 
{ 
	[Obsolete("Use SwisConnectionProxyFactory")] 
	public class InformationServiceProxyFactory : IInformationServiceProxyFactory, IDisposable, IInformationServiceProxyCreator 
	{ 
		private readonly bool autoDisposing; 
		private readonly ChannelProxy<InfoServiceProxy> pool; 
		public InformationServiceProxyFactory()
			: this("localhost") 
		{ 
		} 
		public InformationServiceProxyFactory(string serverName) 
		{ 
			this.pool = new ChannelProxy<InfoServiceProxy>(new SwisProxyFactory(new Func<string, InfoServiceProxy>(InformationServiceConnectionProvider.CreateProxyForCertificateV3), serverName, "CreateProxyForCertificateV3")); 
			this.ConfigurePool(); 
		} 
		public InformationServiceProxyFactory(string serverName, string userName, string password) 
		{ 
			// Same pool shape as the certificate constructor, but each channel is created for the
			// user name and password that the lambda captures.
			this.pool = new ChannelProxy<InfoServiceProxy>(new SwisProxyFactory((string n) => InformationServiceConnectionProvider.CreateProxyForUserV3(n, userName, password), serverName, "CreateProxyForCertificateV3")); 
			this.ConfigurePool(); 
		} 
		/// <summary>
		/// This is the only constructor that sets autoDisposing, and the flag is passed to every
		/// connection it creates, so disposing any one of those connections disposes the shared
		/// pool.
		/// </summary>
		public InformationServiceProxyFactory(bool autoDisposing)
			: this("localhost") 
		{ 
			this.autoDisposing = autoDisposing; 
		} 
		/// <summary>
		/// Chains with a pool size of 0, which is passed unchanged to ChannelProxy.
		/// </summary>
		public InformationServiceProxyFactory(string serverName, string bindingConfigurationName)
			: this(serverName, bindingConfigurationName, 0) 
		{ 
		} 
		public InformationServiceProxyFactory(string serverName, int connectionPoolSize) 
		{ 
			this.pool = new ChannelProxy<InfoServiceProxy>(new SwisProxyFactory(new Func<string, InfoServiceProxy>(InformationServiceConnectionProvider.CreateProxyForCertificateV3), serverName, "CreateProxyForCertificateV3"), connectionPoolSize); 
			this.ConfigurePool(); 
		} 
		public InformationServiceProxyFactory(string serverName, string bindingConfigurationName, int connectionPoolSize) 
		{ 
			this.pool = new ChannelProxy<InfoServiceProxy>(new SwisProxyFactory(new Func<string, string, InfoServiceProxy>(InformationServiceConnectionProvider.CreateProxyForCertificateV3), serverName, "CreateProxyForCertificateV3", bindingConfigurationName), connectionPoolSize); 
			this.ConfigurePool(); 
		} 
		private void ConfigurePool() 
		{ 
			this.pool.DefaultBehavior = ChannelProxyBehavior.WithoutBaseBehavior; 
		} 
		public IInformationServiceProxy2 CreateConnection() 
		{ 
			return new InformationServiceProxy(this.pool, this.autoDisposing); 
		} 
		public IInformationServiceProxy2 CreateConnection(string userName) 
		{ 
			// InformationServiceProxy2 adapts the plain connection so that the impersonation
			// wrapper, which takes a SwisConnectionProxy, can run every call under userName.
			return new InformationServiceProxyImpersonate(new InformationServiceProxy2(CreateConnection()), userName); 
		} 
		public bool IsDisposed 
		{ 
			get; 
			private set; 
		} 
		public void Dispose() 
		{ 
			this.Dispose(true); 
			GC.SuppressFinalize(this); 
		} 
		/// <summary>
		/// Does its work only once; after that, IsDisposed is true and later calls do nothing. From
		/// the finalizer disposing is false, so the pool is left alone and only the flag is set.
		/// </summary>
		private void Dispose(bool disposing) 
		{ 
			if (!this.IsDisposed) 
			{ 
				if (disposing) 
				{ 
					this.pool.Dispose(); 
				} 
				this.IsDisposed = true; 
			} 
		} 
		~InformationServiceProxyFactory() 
		{ 
			this.Dispose(false); 
		} 
		public IInformationServiceProxy2 Create() 
		{ 
			return this.CreateConnection(); 
		} 
	} 
} 
