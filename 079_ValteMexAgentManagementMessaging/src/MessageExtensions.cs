namespace ValteMex.AgentManagement.Messaging.Contract
{
	using System;
	using System.Runtime.Serialization.Json;

	using System.IO;

	using ValteMex.Logging;

	using System.Threading;

	public partial class Message
    {
		/// <summary>
		/// This logger is used only for file-deletion warnings in Dispose.
		/// </summary>
		private static readonly Log _log = new Log();

        /// <summary>
        /// Returns the response message.
        /// </summary>
        /// <param name="responseData">The response data.</param>
        /// <returns>Initialized <see cref="Message"/> instance.</returns>
        public Message GetResponseMessage(string responseData)
		{
            // Sender and recipient are swapped, and the original source becomes the target. The id
            // stays Guid.Empty, the timeout stays MaxValue, and the status keeps its default.
            return new Message(RecipientId, SourceEndpointId, SenderId, MessageType, responseData)
            { ResponseTo = Id };
		}

		/// <summary>
		/// Returns the response message.
		/// </summary>
		/// <param name="status">The response status.</param>
		/// <returns>Initialized <see cref="Message"/> instance.</returns>
		public Message GetResponseMessage(MessageResponseStatus status)
		{
			return GetResponseMessage(status, null);
		}

		/// <summary>
		/// Returns the response message.
		/// </summary>
		/// <param name="status">The response status.</param>
		/// <param name="responseData">The response data.</param>
		/// <returns>Initialized <see cref="Message"/> instance.</returns>
		public Message GetResponseMessage(MessageResponseStatus status, string responseData)
		{
			// This overload gets a fresh id and copies Timeout. It also gets a new CreationTime,
			// so the response's remaining time starts again at the full timeout.
			return new Message(Guid.NewGuid(), TargetEndpointId, RecipientId, SourceEndpointId, SenderId, MessageType, responseData, false)
			{
				ResponseTo = Id,
				ResponseStatus = status,
				Timeout = Timeout
			};
		}

		/// <summary>
		/// Returns the response message.
		/// </summary>
		/// <typeparam name="TResponse">Type of the response data.</typeparam>
		/// <param name="status">The response status.</param>
		/// <param name="responseData">The response data.</param>
		/// <returns>Initialized <see cref="Message"/> instance.</returns>
		public Message GetResponseMessage<TResponse>(MessageResponseStatus status, TResponse responseData)
		{
			return GetResponseMessage(status, ToMessageData(responseData));
		}


		/// <summary>
		/// Sets the message data.
		/// </summary>
		/// <typeparam name="T">Type of object data.</typeparam>
		/// <param name="dataObject">The data object.</param>
		public void SetMessageData<T>(T dataObject)
		{
			MessageData = ToMessageData(dataObject);
		}

        /// <summary>
        /// Returns <see cref="MessageData"/> which are store in a log. MessageData shouldn't be store
        /// in the log if it contains sensitive information.
        /// </summary>
        /// <returns>A value of <see cref="MessageData"/>.</returns>
        internal string GetMessageDataForLogging()
		{
            // ToString uses this method, so sensitive data never reaches its output.
            return (IsMessageDataSensitive) ? "*MessageData contains sensitive information so it is not stored in the log as plain text.*" : MessageData;
        }

        private static string ToMessageData<T>(T dataObject)
		{
			// The serializer is built for the static type T, not for the runtime type of
			// dataObject.
			DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

			using (MemoryStream stream = new MemoryStream())
			{
				serializer.WriteObject(stream, dataObject);
				// The stream must be rewound after writing. Without this, ReadToEnd starts at the
				// end and returns an empty string.
				stream.Seek(0, SeekOrigin.Begin);

				using (StreamReader sr = new StreamReader(stream))
					return sr.ReadToEnd();
			}

		}

		/// <summary>
		/// Gets the size of approximately message bytes in memory.
		/// </summary>
		/// <value>The size.</value>
		public int Size { get { return BaseMessageSizeBytes + (MessageData == null ? 0 : MessageData.Length); } }


		/// <summary>
		/// Displays the string.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="maxLength">Maximum display string length.</param>
		public static string DisplayString(string data, int maxLength)
		{
			string result = null;

			if (data != null)
			{
				// For example, "abcdefgh" with maxLength 5 gives "abcde... length [8]". A negative
				// maxLength makes Substring throw.
				if (data.Length > maxLength)
					result = data.Substring(0, maxLength) + string.Format("... length [{0}]", data.Length);
				else
					result = data;
			}

			return result;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return
				string.Format(
					"ID: {0} Source: {1} Sender: {2} Target: {3} Recipient: {4} Type: {5} Timeout: {6} RemainingTimeout: {7} CreationTime: {8}, Files: {9} ResponseStatus: {10} ResponseTo: {11} Data: {12}",
					Id, SourceEndpointId, SenderId, TargetEndpointId, RecipientId, MessageType, Timeout,
					RemainingTimeout, CreationTime, _files == null ? -1 : _files.Count, ResponseStatus, ResponseTo, DisplayString(GetMessageDataForLogging(), 255));
		}

		#region Status properties

		/// <summary>
		/// Gets the remaining timeout value.
		/// </summary>
		/// <value>The remaining timeout.</value>
		internal TimeSpan RemainingTimeout
		{
			// For example, a 30 s timeout created 10 s ago leaves 20 s. The value goes negative
			// once the timeout has passed.
			get { return Timeout - (DateTime.UtcNow - CreationTime); }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls, and a call from the finalizer after an explicit Dispose, do nothing.
			if (_disposed)
				return;

			// Files are deleted only when this message still owns them and ownership was not
			// handed out of the domain.
			if (OwnsFiles && !FilesOwnershipPassedOutOfDomain)
			{
				foreach (string file in Files)
				{
					try
					{
						// File.Delete does not throw for a path that no longer exists.
						System.IO.File.Delete(file);
					}
					catch (Exception ex)
					{
						// A failed delete is only logged, and the remaining files are still
						// attempted.
						_log.WarnFormat("Unable to delete message file '{0}'. Error: {1}", file, ex);
					}
				}
				// The list is cleared only on this owning path. Messages that do not own their
				// files keep their paths.
				Files.Clear();
			}

			_disposed = true;
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="Message"/> is reclaimed by garbage collection.
		/// </summary>
		~Message()
		{
			// Dispose(bool) does not check the flag it is given, so an undisposed owning message
			// deletes its files from the finalizer thread.
			Dispose(false);
		}

		#endregion
	}
}
