/*
 * Configuration element that lets a binding declared in config use GZip message encoding and
 * choose its inner encoder. CreateBindingElement builds a GZipMessageEncodingBindingElement and
 * passes it to ApplyConfiguration. ApplyConfiguration replaces the inner encoder only when
 * innerMessageEncoding was set explicitly, and gives the new encoder reader quotas raised through
 * ReaderQuotaHelper.
 */
namespace ValteMex.Orion.Core.Common.Bindings
{
    using System;
    using System.Configuration;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;

    public class GZipMessageEncodingElement : BindingElementExtensionElement
    {
        [ConfigurationProperty("innerMessageEncoding", DefaultValue = "textMessageEncoding")]
        public string InnerMessageEncoding
        {
            get { return (string)base["innerMessageEncoding"]; }
            set { base["innerMessageEncoding"] = value; }
        }

        public override void ApplyConfiguration(BindingElement bindingElement)
        {
            var binding = (GZipMessageEncodingBindingElement)bindingElement;
            
            var prop = this.ElementInformation.Properties["innerMessageEncoding"];
            // When the attribute is absent, its origin is Default and the binding element keeps
            // whatever inner encoder it already has; writing "textMessageEncoding" explicitly
            // still takes this branch and gets raised quotas.
            if (prop.ValueOrigin != PropertyValueOrigin.Default)
            {
                // Any value other than these two cases is ignored without error, leaving the inner
                // encoder unchanged.
                switch (InnerMessageEncoding)
                {
                    case "textMessageEncoding":
                    {
                        var innerBindingElement = new TextMessageEncodingBindingElement();
                        ReaderQuotaHelper.SetReaderQuotas(innerBindingElement.ReaderQuotas);
                        binding.InnerMessageEncodingBindingElement = innerBindingElement;
                        break;
                    }
                    case "binaryMessageEncoding":
                    {
                        var innerBindingElement = new BinaryMessageEncodingBindingElement();
                        ReaderQuotaHelper.SetReaderQuotas(innerBindingElement.ReaderQuotas);
                        binding.InnerMessageEncodingBindingElement = innerBindingElement;
                        break;
                    }
                }
                
            }
        }

        public override Type BindingElementType => typeof(GZipMessageEncodingBindingElement);

        protected override BindingElement CreateBindingElement()
        {
            var bindingElement = new GZipMessageEncodingBindingElement();
            ApplyConfiguration(bindingElement);
            return bindingElement;
        }
    }
}
