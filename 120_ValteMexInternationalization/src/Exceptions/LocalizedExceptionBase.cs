/*
 * Exception base that carries a localized message alongside the base Message. The Func
 * constructors invoke the message delegate twice: first with the thread's UI culture switched to
 * en-US to produce Exception.Message, then again under the caller's culture to fill
 * LocalizedMessage. LocalizedMessage is written into and read back from serialization data under
 * the name "LocalizedMessage".
 */
namespace ValteMex.Internationalization.Exceptions
{
	using System;
	using System.Globalization;
	using System.Runtime.Serialization;
	using System.Threading;

	[Serializable]
	public class LocalizedExceptionBase : Exception, IHasLocalizedMessage
	{
		public String LocalizedMessage { get; set; }

		public LocalizedExceptionBase() {}
		public LocalizedExceptionBase(string message) : base(message) { }
		public LocalizedExceptionBase(string message, Exception ex) : base(message, ex) { }

		public LocalizedExceptionBase(Func<String> messageFn) : base(GetEnglishText(messageFn))
        {
            LocalizedMessage = messageFn.Invoke();
        }

		public LocalizedExceptionBase(Func<String> messageFn, Exception ex) : base(GetEnglishText(messageFn), ex)
		{
			LocalizedMessage = messageFn.Invoke();
		}

		protected LocalizedExceptionBase(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			LocalizedMessage = info.GetString("LocalizedMessage");
		}

		override public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("LocalizedMessage", LocalizedMessage);

			base.GetObjectData(info, context);
		}

		private static CultureInfo EnglishCulture;

		private static string GetEnglishText(Func<string> fn)
		{
			CultureInfo prev = null;
			try
			{
				if (EnglishCulture == null)
					EnglishCulture = new CultureInfo("en-US");

				prev = Thread.CurrentThread.CurrentUICulture;
				Thread.CurrentThread.CurrentUICulture = EnglishCulture;

				return fn();
			}
			finally
			{
				// prev is still null only if creating or reading the culture threw before capture,
				// so the UI culture is restored only when it was actually saved.
				if (prev != null)
					Thread.CurrentThread.CurrentUICulture = prev;
			}
		}
	}
}
