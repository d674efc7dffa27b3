/*
 * Adds a bindable Document property that hides the inherited one and copies each new non-null
 * FlowDocument into the base RichTextBox's document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ValteMex.Orion.ActiveDiagnostics.View
{
	public class BindableRichTextBox : RichTextBox
	{
		public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(FlowDocument), typeof(BindableRichTextBox), new FrameworkPropertyMetadata(null, OnDocumentChanged));

		public FlowDocument Document
		{
			get
			{
				return (FlowDocument)GetValue(DocumentProperty);
			}
			set
			{
				SetValue(DocumentProperty, value);
			}
		}

		/// <summary>
		/// A null new value is ignored, so clearing the binding leaves the previously shown
		/// document in place.
		/// </summary>
		public static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (!(obj is RichTextBox richTextBox) || !(args.NewValue is FlowDocument newDocument))
			{
				return;
			}
			richTextBox.Document = newDocument;
		}
	}
}
