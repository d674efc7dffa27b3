/*
 * Receiving side of Gen4Export. Preflight checks that the license services report Valid. Start
 * decodes base64 XML for StartImport, and Finish decodes a base64 DataContract ExportCode for
 * CompleteImport. Both fetch the export management service on each call.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

using ValteMex.Orion.Licensing.Services;

namespace ValteMex.Orion.Licensing
{
    internal class Gen4Import
    {
        private readonly IOrionLicenseServices _licenseServices;

        public Gen4Import(IOrionLicenseServices services)
        {
            if (services == null)
            {
                throw new System.ArgumentNullException(nameof(services));
            }

            _licenseServices = services;
        }

        public bool Preflight()
        {
            var status = _licenseServices.GetStatus();
            // Any status other than Valid blocks the import, not just a failed one.
            if (status != LicenseServicesStatus.Valid)
            {
                return false;
            }

            return true;
        }

        public Guid[] Start(string content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // Convert.FromBase64String throws FormatException for text that is not valid base64,
            // before any XML is parsed.
            using (var str = new MemoryStream(Convert.FromBase64String(content)))
            {
                var doc = new XmlDocument();
                doc.Load(str);

                var sequence = _licenseServices.GetService<ValteMex.Licensing.Gen4.Interfaces.IExportManagement>().StartImport(doc);

                // A null result from StartImport becomes an empty array, so callers never receive
                // null.
                return sequence?.ToArray() ?? new Guid[] { };
            }
        }

        public System.Collections.Generic.List<ValteMex.Licensing.Gen4.Interfaces.ILicenseDetail> Finish(string content, out int remain)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }            

            using (var str = new MemoryStream(Convert.FromBase64String(content)))
            {
                var ser = new DataContractSerializer(typeof(ValteMex.Licensing.Gen4.Models.ExportCode));
                var data = (ValteMex.Licensing.Gen4.Models.ExportCode)ser.ReadObject(str);

                // remain is set by CompleteImport and passed straight through to the caller.
                return _licenseServices.GetService<ValteMex.Licensing.Gen4.Interfaces.IExportManagement>().CompleteImport(data, out remain);
            }
        }
    }
}
