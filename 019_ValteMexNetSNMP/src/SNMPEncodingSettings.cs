/*
 * Supplies one process-wide text encoding for SNMP octet strings, read once from an XML config
 * file under the common application data folder. The constructor asks ReadEncodingFromFile for an
 * encoder name and resolves it with Encoding.GetEncoding. A missing, unreadable or incomplete
 * file, or an unknown name, falls back to Encoding.Default and clears IsEncodingSet.
 * ChangeEncoding rewrites that file, and Instance returns whatever Factory yields, by default a
 * Lazy-cached single instance.
 */
using ValteMex.Common.Utility;
using ValteMex.Logging;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace ValteMex.Net.SNMP
{

    public class SNMPEncodingSettings : ISNMPEncodingSettings
    {
        private const string encodingMoniker = "sw.snmp.encoding";
        /// <summary>
        /// Starts true and is set false by either fallback path, so it tells whether the configured
        /// encoder was actually used.
        /// </summary>
        public bool IsEncodingSet { get; private set; } = true;
        public Encoding OctetStringEncoding { get; }
        public static ISNMPEncodingSettings Instance => Factory();
        /// <summary>
        /// Initialised before the constructor body runs, so ReadEncodingFromFile can log from
        /// inside the constructor.
        /// </summary>
        private readonly Log _log = new Log();
        SNMPEncodingSettings()
        {
            var strEnc = ReadEncodingFromFile();
            try 
            {
               this.OctetStringEncoding = Encoding.GetEncoding(strEnc);
            }

            catch (Exception ex) 
            {
                this._log.Error("Failed to load encoder '" + strEnc + "' for use with SNMP. Defaulting to: " + Encoding.Default.WebName, ex);
                this.OctetStringEncoding = Encoding.Default;
                IsEncodingSet = false;
            }

        }
        /// <summary>
        /// Only writes the file. OctetStringEncoding is get-only and the cached instance has
        /// already read the file, so the new encoding is picked up only by an instance constructed
        /// later. Failures are logged, not thrown.
        /// </summary>
        public void ChangeEncoding(Encoding encoding) 
        {
            try
            {
                Version version = new Version(1, 0);
                var path = GetPath();
                var fileContents = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
                                   "<configuration>\r\n" +
                                   "    <configSections>\r\n" +
                                   "        <section name=\"sw.snmp.encoding\" type=\"System.Configuration.IgnoreSectionHandler, System\" />\r\n" +
                                   "    </configSections>\r\n" +
                                   "    <version>" + version?.ToString() + "</version>\r\n" +
                                   "    <sw.snmp.encoding>\r\n" +
                                   "        <encoder>" + encoding.WebName + "</encoder>\r\n" +
                                   "    </sw.snmp.encoding>\r\n" +
                                   "</configuration>";
                File.WriteAllText(path, fileContents);
                _log.InfoFormat("Set encoding {0} for primary locale", encoding.WebName);
            }

            catch (Exception ex) { _log.Error("Unable to save text encoding setting for snmp. Encoding will be system default: " + Encoding.Default.WebName, ex); }

        }

        private string ReadEncodingFromFile()
        {
            
            if (File.Exists(GetPath()))
            {
                try
                {
                    var doc = new XmlDocument();
                    // A null resolver keeps Load from fetching external DTDs or entities
                    // referenced by the file.
                    doc.XmlResolver = null;
                    doc.Load(GetPath());
                    // The path is relative to the root element, so the file must have the shape
                    // configuration/sw.snmp.encoding/encoder, which is the shape ChangeEncoding
                    // writes.
                    XmlNode encoderNode = doc.DocumentElement?.SelectSingleNode(encodingMoniker + "/encoder");
                    if (encoderNode != null)
                        return encoderNode.InnerText;
                    _log.Error("sw.snmp.encoding.config does not contain sw.snmp.encoding/encoder node"); 
                }
                catch (Exception ex) { _log.Error("Unable to read " + GetPath(), ex); }
            }
            else
                _log.Error(GetPath() + " not found");
            IsEncodingSet = false;
            _log.Debug("Defaulting to snmp encoding / decoding with: " + Encoding.Default.WebName);
            return Encoding.Default.WebName;
        }
        private static string GetPath()
        {
            return Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex\\sw.snmp.encoding.config");
        }

        // ReSharper disable once InconsistentNaming
        private static readonly Lazy<ISNMPEncodingSettings> instance = new Lazy<ISNMPEncodingSettings>(()=> new SNMPEncodingSettings());
       
        /// <summary>
        /// Public and reassignable; replacing it changes what Instance returns, since Instance
        /// invokes it on every access.
        /// </summary>
        public static Func<ISNMPEncodingSettings> Factory = () => instance.Value;
    }
}
