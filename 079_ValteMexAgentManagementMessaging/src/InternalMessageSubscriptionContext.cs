namespace ValteMex.AgentManagement.Messaging.Contract
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Disposable context that, when disposed, invokes specialized delegate. Usefull for common cleanup scenarios.
	/// </summary>
	[Serializable]
	[DataContract(Name = "InternalMessageSubscriptionContext", Namespace = WcfNamespaces.Messaging)]
	internal class InternalMessageSubscriptionContext : IDisposable
	{
		/// <summary>
		/// This field is not a data member. A deserialized instance has no action, so disposing it
		/// does nothing.
		/// </summary>
		private readonly Action _disposalAction;

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalMessageSubscriptionContext"/> class.
		/// </summary>
		public InternalMessageSubscriptionContext()
			: this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalMessageSubscriptionContext"/> class.
		/// </summary>
		/// <param name="disposalAction">The disposal action.</param>
		public InternalMessageSubscriptionContext(Action disposalAction)
		{
			_disposalAction = disposalAction;
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			// There is no already-disposed guard, so each call to Dispose runs the action again.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_disposalAction != null)
					_disposalAction();
			}
		}

		/// <summary>
		/// Releases resources before the <see cref="InternalMessageSubscriptionContext"/> is reclaimed by garbage collection.
		/// </summary>
		~InternalMessageSubscriptionContext()
		{
			// Passing false means the action never runs from the finalizer, only from an explicit
			// Dispose.
			Dispose(false);
		}
	}
}
