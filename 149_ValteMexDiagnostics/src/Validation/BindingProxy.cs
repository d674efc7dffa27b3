/*
 * Keeps any object in a dependency property on a Freezable, so markup can bind a value into Data
 * and other bindings can read it back through the proxy.
 */
using System.Windows;

namespace ValteMex.Diagnostics.Validation
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override for creating copies, and returning a new BindingProxy
        /// keeps those copies usable as proxies.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
       
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));
    }
}
