/*
 * Wraps the export management service as a three-step export session whose outputs are base64
 * text. Init starts a session for an application and license version, by default with the
 * commercial-license filter, and returns its id or null when refused. Start and Finish take that
 * id. Start saves the continued export data, and Finish serializes the completed ExportCode, which
 * Gen4Import.Finish reads back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Logging;
using ValteMex.Orion.Licensing;

namespace ValteMex.Orion.Licensing
{
    public class Gen4Export
    {
        private static readonly Log Log = new Log();

        private readonly ILicenseServices _services;
        /// <summary>
        /// Created once per instance and reused by every Finish call; Gen4Import deserializes the
        /// same ExportCode type.
        /// </summary>
        private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(ValteMex.Licensing.Gen4.Models.ExportCode));

        public Gen4Export(ILicenseServices services)
        {
            if (services == null)
            {
                throw new System.ArgumentNullException(nameof(services));
            }

            _services = services;
        }

        public Guid? Init(string appName, int licenseVersion)
        {
            // IsCommercialLicense is passed as the license type filter for StartExport.
            return Init(appName, licenseVersion, filter: LicenseExtensions.IsCommercialLicense);
        }

        public Guid? Init(string appName, int licenseVersion, Func<ValteMex.Licensing.Gen4.Models.LicenseType, bool> filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            using (Log.Block(nameof(Gen4Export) + "." + nameof(Init)))
            {
                var tempExportId = _services.GetService<IExportManagement>().StartExport(appName, licenseVersion, filter);

                if (!tempExportId.HasValue)
                {
                    Log.Warn("Gen4 (local) export refused to initialize.");
                    // A refused start comes back as null with a warning, not as an exception.
                    return default(Guid?);
                }

                Log.Info($"Gen4 (local) export session '{tempExportId}' initailized.");

                return tempExportId;
            }
        }

        public string Start(Guid id)
        {
            using (Log.Block(nameof(Gen4Export) + "." + nameof(Start)))
            {
                var data = _services.GetService<IExportManagement>().ContinueExport(id);

                using (var str = new MemoryStream())
                {
                    // The export data writes itself into the memory stream, and its bytes are then
                    // base64-encoded.
                    data.Save(str);
                    string base64 = Convert.ToBase64String(str.ToArray());
                    return base64;
                }
            }
        }

        public string Finish(Guid id)
        {
            using (Log.Block(nameof(Gen4Export) + "." + nameof(Finish)))
            {
                var result = _services.GetService<IExportManagement>().CompleteExport(id);
                if (result == null)
                {
                    Log.Warn($"Gen4 (local) refused to complete the export of session '{id}'");
                    // As in Init, refusal is returned as null rather than thrown.
                    return default(string);
                }

                using (var str = new MemoryStream())
                {
                    _serializer.WriteObject(str, result);
                    string base64 = Convert.ToBase64String(str.ToArray());
                    return base64;
                }
            }
        }
    }
}
