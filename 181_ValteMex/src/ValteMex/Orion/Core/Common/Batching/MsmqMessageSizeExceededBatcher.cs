/*
 * Flushes the queue before adding an item whose serialized size would push the running total past
 * the caller's limit or the fixed message ceiling. Each item is measured by wrapping it in a
 * message body and counting the characters of the resulting XML.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Xml;

namespace ValteMex.Orion.Core.Common.Batching
{
	public class MsmqMessageSizeExceededBatcher<T> : Batcher<T>
	{
		public const int MaxMsmqMessageSizeInBytes = 4192256;
		private const int MsmqMessageMetaDataSizeInBytes = 2048;

		private int encodedQueueSizeInBytes;
		private int maxEncodedQueueSizeInBytes;

		public MsmqMessageSizeExceededBatcher(int maxEncodedQueueSizeInBytes, Action<IList<T>> onFlush, bool async = false)
			: base(onFlush, async)
		{
			this.maxEncodedQueueSizeInBytes = maxEncodedQueueSizeInBytes;
		}

		internal static int GetEncodedItemSize(T item)
		{
			var message = Message.CreateMessage(MessageVersion.Default, "action", item);
			var doc = new XmlDocument();
			doc.Load(message.GetReaderAtBodyContents());
			return doc.InnerXml.Length;
		}

		protected override void FlushQueueByCondition(T item)
		{
			int itemSize = GetEncodedItemSize(item);
			encodedQueueSizeInBytes += itemSize;

			// Example: with a limit of 100, a running total of 80 and a 30-character item, the
			// total reaches 110, so the queued items are flushed and the total restarts at 30.
			if (encodedQueueSizeInBytes > maxEncodedQueueSizeInBytes
                || encodedQueueSizeInBytes > MaxMsmqMessageSizeInBytes)
			{
				Flush();
				encodedQueueSizeInBytes = itemSize;
			}
		}
	}
}
