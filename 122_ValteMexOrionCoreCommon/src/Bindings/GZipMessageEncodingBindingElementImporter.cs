/*
 * During WCF metadata import, this recognises the GZip encoding policy assertion and turns it into
 * a GZipMessageEncodingBindingElement, so generated client bindings get the compressing encoder.
 */
namespace ValteMex.Orion.Core.Common.Bindings
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;
    using System.Xml;

    public class GZipMessageEncodingBindingElementImporter : IPolicyImportExtension
    {
        void IPolicyImportExtension.ImportPolicy(MetadataImporter importer, PolicyConversionContext context)
        {
            if (importer == null)
            {
                throw new ArgumentNullException("importer");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            ICollection<XmlElement> bindingAssertions = context.GetBindingAssertions();
            foreach (XmlElement assertion in bindingAssertions)
            {
                if (assertion.NamespaceURI == @"http://schemas.microsoft.com/ws/06/2004/mspolicy/netgzip1" && assertion.LocalName == "GZipEncoding")
                {
                    // Removing the assertion marks it as handled, so WCF does not report it as
                    // unrecognised; the break stops enumeration right after the collection changes
                    // and means only the first matching assertion is used.
                    bindingAssertions.Remove(assertion);
                    context.BindingElements.Add(new GZipMessageEncodingBindingElement());
                    break;
                }
            }
        }
    }
}
