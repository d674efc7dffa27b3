/*
 * Exposes a single string dependency property, OtherEmailAddress, on a plain DependencyObject, so
 * a value can be bound in markup and read by code holding the wrapper instance.
 */
using ValteMex.Diags.Strings;
using System.Windows;
using System.Windows.Controls;

namespace ValteMex.Diagnostics.Validation
{
    public class EmailValidationWrapper : DependencyObject
    {
        public string OtherEmailAddress
        {
            get { return (string)GetValue(OtherEmailAddressProperty); }
            set { SetValue(OtherEmailAddressProperty, value); }
        }
        /// <summary>
        /// Registered with EmailValidationWrapper as owner, and the registered name must match the
        /// CLR property name for bindings to resolve it.
        /// </summary>
        public static readonly DependencyProperty OtherEmailAddressProperty =
            DependencyProperty.Register("OtherEmailAddress", typeof(string),
                typeof(EmailValidationWrapper), new FrameworkPropertyMetadata(string.Empty));
    }
}
