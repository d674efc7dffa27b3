/*
 * Turns exceptions thrown by WCF service operations into SOAP faults and writes detailed error
 * logs for them. WCF calls ProvideFault to build the reply and HandleError to log the error.
 * HandleError walks the exception's public readable properties with reflection. It recurses into
 * fault details and inner exceptions, adding three spaces of indent per level, and formats
 * dictionaries, character sequences and collections in their own ways.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
	public class CoreErrorHandler : System.ServiceModel.Dispatcher.IErrorHandler
	{
		private static readonly Log log = new Log();

		/// <summary>
		/// Exceptions that are already FaultException&lt;CoreFaultContract&gt; are sent unchanged;
		/// any other exception is wrapped by MessageUtilities.NewFaultException first, and the
		/// fault message takes its action from that exception.
		/// </summary>
		public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
		{
			try
			{
				var faultException = error as FaultException<CoreFaultContract> ?? MessageUtilities.NewFaultException<CoreFaultContract>(error);

				var messageFault = faultException.CreateMessageFault();
				fault = Message.CreateMessage(version, messageFault, faultException.Action);
			}
			catch (Exception ex)
			{
				// If building the fault throws, the fault argument keeps whatever value it came in
				// with, and the failure is only logged.
				log.Error("Failed to provide fault.", ex);
			}
		}

		public bool HandleError(Exception error)
		{
			if (log.IsErrorEnabled)
			{
				// The whole report goes into one log entry; the details are built only when error
				// logging is enabled.
				var message = new StringBuilder("Error occured on Business Layer call. ");

				try
				{
					GetDetails(message, error);
				}
				catch (Exception ex)
				{
					// Whatever GetDetails wrote before failing stays in the message, so a partial
					// report is still logged.
					message.AppendLine().AppendFormat("Failed to handle error. {0}", ex);
				}

				log.ErrorFormat("{0}", message);
			}

			// Returning true tells WCF the error has been handled.
			return true;
		}

		/// <summary>
		/// At debug level the full exception object is logged, and its ToString includes the stack
		/// trace; otherwise only the type name and message are logged, for example
		/// "System.InvalidOperationException: Bad state".
		/// </summary>
		private static object GetDebugException(Exception exception)
		{
			return exception == null || log.IsDebugEnabled
				? exception
				: string.Format("{0}: {1}", exception.GetType().FullName, exception.Message);
		}

		/// <summary>
		/// Writes a Type line, then one line per readable public instance property. Each getter is
		/// wrapped in its own try, so one throwing property is noted inline and the others are
		/// still listed.
		/// </summary>
		private void GetDetails(StringBuilder message, object e, string indent = null)
		{
			var type = e.GetType();
			message.AppendLine("Type: " + type.FullName);

			try
			{
				var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

				foreach (var propInfo in properties.Where(p => p.CanRead))
				{
					var name = propInfo.Name;

					try
					{
						var value = propInfo.GetValue(e, null);
						AppendDetail(message, e, name, value, indent);
					}
					catch (Exception x)
					{
						message.AppendFormat(" ( '{0}' => {1} )", name, GetDebugException(x)).AppendLine();
					}
				}
			}
			catch (Exception x)
			{
				message.AppendFormat(" ( Error reading Properties of {0} => {1} )", e, GetDebugException(x)).AppendLine();
			}

			// Drops the last newline so the logged entry does not end with an empty line; the Type
			// line guarantees there is at least one newline to remove.
			message.Length -= Environment.NewLine.Length;
		}

		private void AppendDetail(StringBuilder message, object source, string name, object value, string indent)
		{
			// fault exception Detail
			if (source is FaultException && name == "Detail")
			{
				message.AppendLine(string.Format("{0}{1}:", indent, name));
				// Nesting adds three spaces per level, so an inner exception of a fault's Detail
				// has its properties printed with six leading spaces.
				GetDetails(message, value, "   " + indent);
				return;
			}

			// inner exception
			if (value is Exception)
			{
				message.AppendLine(string.Format("{0}{1}:", indent, name));
				GetDetails(message, value as Exception, "   " + indent);
				return;
			}

			// Every value that is not a fault detail or an exception first gets a quoted "name:
			// 'value'" line.
			message.AppendFormat("{0}{1}: '{2}'", indent, name, value);

			// This checks whether the value overrides ToString; when it does, the value is
			// logged only in quoted form.
			if (value == null || value is string || new Func<string>(value.ToString).Method.ReflectedType != typeof(object))
			{
				message.AppendLine();
				return;
			}

			// dictionary
			var dictionary = value as IDictionary;

			if (dictionary != null)
			{
				message.AppendLine(string.Format(", Count={0}", dictionary.Count));

				// Each entry goes on its own line as " [key]:[value]" after the indent, following
				// a ", Count=n" suffix.
				foreach (DictionaryEntry pair in dictionary)
				{
					message.AppendLine(string.Format("{0} [{1}]:[{2}]", indent, pair.Key, pair.Value));
				}

				return;
			}

			// string
			var chars = value as IEnumerable<char>;

			if (chars != null)
			{
				var escaped = new Dictionary<char, string>
				{
					{ '\\', "\\\\" },
					{ '\0', "\\0" },
					{ '\a', "\\a" },
					{ '\b', "\\b" },
					{ '\f', "\\f" },
					{ '\v', "\\v" }
				};

				var allowed = "\\r\\n\\t".ToCharArray();

				var builder = new StringBuilder();

				// Each character is mapped in turn: a table escape such as '\0' becomes "\0",
				// another control character becomes lowercase hex such as "\x1b", and anything
				// else is copied unchanged.
				foreach (var c in chars)
				{
					var e = default(string);

					// translate special chars
					if (escaped.TryGetValue(c, out e))
					{
						builder.Append(e);
						continue;
					}

					// de-materialize control chars
					if (char.IsControl(c) && !allowed.Contains(c))
					{
						builder.Append("\\x").Append(((int)c).ToString("x"));
						continue;
					}

					builder.Append(c);
				}

				var text = builder.ToString();

				message.AppendLine(string.Format("{0}{1}", indent, text));
				return;
			}

			// typed collection
			var objects = value as IEnumerable<object>;

			if (objects != null)
			{
				// Reaching here means the element type is a reference type, because
				// IEnumerable<object> does not match sequences of value types.
				var generic = objects.GetType().GetGenericArguments()[0];

				// convertible
				var nullable = Nullable.GetUnderlyingType(generic);

				if (nullable == null)
				{
					if (typeof(IConvertible).IsAssignableFrom(generic) || typeof(IFormattable).IsAssignableFrom(generic))
					{
						// With invariant formatting, a List<string> holding "a" and null prints as
						// "@String( a, [null] )".
						var items = objects.Select(item => item != null ? Convert.ToString(item, CultureInfo.InvariantCulture) : "[null]");

						var result = indent + '@' + generic.Name + "( " + string.Join(", ", items) + " )";

						message.AppendLine(result);
						return;
					}
				}

				// actual type
				if (nullable != null)
				{
					generic = nullable;
				}

				// primitive, enum and custom types with overridden ToString
				if (generic.IsPrimitive || generic.IsEnum || new Func<string>(generic.ToString).Method.ReflectedType != typeof(object))
				{
					// string.Join calls ToString on each item and turns null items into empty
					// text.
					var result = indent + '@' + generic.Name + "( " + string.Join(", ", objects) + " )";
					message.AppendLine(result);
					return;
				}
			}

			// collection
			var elements = value as IEnumerable;

			if (elements != null)
			{
				var builder = new StringBuilder();

				var n = 0;

				foreach (var o in elements)
				{
					// Each element is printed on its own line with the indent written twice; the
					// count is known only after the loop, so the lines are buffered and appended
					// after ", Count=n".
					builder.Append(indent).Append(indent).Append(o != null ? Convert.ToString(o, CultureInfo.InvariantCulture) : "[null]").AppendLine();

					n++;
				}

				message.AppendLine(", Count=" + n);
				message.Append(builder);

				return;
			}

			// Ends the quoted line for values that match no special format.
			message.AppendLine();
		}
	}
}
