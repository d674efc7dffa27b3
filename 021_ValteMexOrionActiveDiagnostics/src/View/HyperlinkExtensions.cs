/*
 * Adds an attached boolean Navigable property for hyperlinks. Turning it on subscribes a
 * RequestNavigate handler, and turning it off removes that handler. The handler passes the link's
 * absolute URI to OpenWebUri, which starts it through the system shell only when it is a
 * well-formed absolute http or https address.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace ValteMex.Orion.ActiveDiagnostics.View
{
	public static class HyperlinkExtensions
	{
		public static readonly DependencyProperty NavigableProperty = DependencyProperty.RegisterAttached("Navigable", typeof(bool), typeof(HyperlinkExtensions), new UIPropertyMetadata(false, OnNavigableChanged));

		public static bool GetNavigable(DependencyObject obj)
		{
			return (bool)obj.GetValue(NavigableProperty);
		}

		public static void SetNavigable(DependencyObject obj, bool value)
		{
			// Only hyperlinks accept the property through this setter; any other object throws.
			if (!(obj is Hyperlink))
			{
				throw new InvalidOperationException();
			}
			obj.SetValue(NavigableProperty, value);
		}

		private static void OnNavigableChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			if (sender == null)
			{
				throw new InvalidOperationException();
			}
			Hyperlink hyperlink = (Hyperlink)sender;
			// WPF calls this callback only when the value actually changes, so setting true twice
			// does not subscribe the handler twice.
			if ((bool)args.NewValue)
			{
				hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
			}
			else
			{
				hyperlink.RequestNavigate -= Hyperlink_RequestNavigate;
			}
		}

		private static void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			bool isCorrectWebUri = OpenWebUri(e.Uri.AbsoluteUri);
			// A rejected URI leaves the event unhandled, so other handlers further along the route
			// can still process it.
			e.Handled = isCorrectWebUri;
		}

		private static bool IsValidWebUri(string uri)
		{
			if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute))
			{
				return false;
			}
			if (!Uri.TryCreate(uri, UriKind.Absolute, out Uri parsedUri))
			{
				return false;
			}
			return parsedUri.Scheme == Uri.UriSchemeHttp || parsedUri.Scheme == Uri.UriSchemeHttps;
		}

		public static bool OpenWebUri(string uri)
		{
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}
			if (IsValidWebUri(uri))
			{
				Process.Start(uri);
				return true;
			}
			return false;
		}
	}
}
