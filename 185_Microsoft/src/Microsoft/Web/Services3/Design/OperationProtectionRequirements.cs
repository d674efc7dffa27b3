/*
 * Holds the protection rules of one operation as three MessageProtectionRequirements: for the
 * request, the response and faults. It serializes them as request, response and fault child
 * elements inside an element whose name the caller chooses, with an optional requestAction
 * attribute. WriteXml and ReadXml use the fixed name operationProtection and drop the action.
 */
namespace Microsoft.Web.Services3.Design {
    using System;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Microsoft.Web.Services3;

    public class OperationProtectionRequirements : IXmlSerializable {

        private MessageProtectionRequirements request;
        public MessageProtectionRequirements Request { get { return this.request; } }

        private MessageProtectionRequirements response;
        public MessageProtectionRequirements Response { get { return this.response; } }

        private MessageProtectionRequirements fault;
        public MessageProtectionRequirements Fault { get { return this.fault; } }

        /// <summary>
        /// Faults get their own requirements object, with body encryption turned off; the request
        /// and response keep their defaults.
        /// </summary>
        public OperationProtectionRequirements() {
            this.request = new MessageProtectionRequirements();
            this.response = new MessageProtectionRequirements();
            this.fault = new MessageProtectionRequirements();
            this.fault.EncryptBody = false;
        }

        /// <summary>
        /// Builds three new requirement objects from the other instance's. Unlike the default
        /// constructor, the fault's EncryptBody setting comes from the other instance.
        /// </summary>
        public OperationProtectionRequirements(OperationProtectionRequirements other) {
            if (other == null) {
                throw new ArgumentNullException("other");
            }
            this.request = new MessageProtectionRequirements(other.Request);
            this.response = new MessageProtectionRequirements(other.Response);
            this.fault = new MessageProtectionRequirements(other.Fault);
        }

        /// <summary>
        /// The name parameter is required, while requestAction is written as an attribute only when
        /// it is not null.
        /// </summary>
        public void WriteElements(XmlWriter writer, string name, string requestAction) {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            writer.WriteStartElement(name);
            if (requestAction != null) {
                PolicyAssertion.WriteAttribute(writer, "requestAction", requestAction);
            }
            this.request.WriteXml("request", writer);
            this.response.WriteXml("response", writer);
            this.fault.WriteXml("fault", writer);
            writer.WriteEndElement();
        }

        public void ReadElements(XmlReader reader, string name, out string action) {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            action = null;
            // Read before ReadStartElement because the attributes belong to the start tag and are
            // no longer available once the reader moves past it. When the attribute is absent,
            // action stays null.
            PolicyAssertion.TryGetAttribute<string>(reader, "requestAction", ref action);

            // An empty element has no end tag, so ReadEndElement below is skipped for it.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement(name);
            // Each child is optional but is recognised only in the order request, response, fault.
            // A missing one keeps whatever that object already held.
            if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "request") {
                this.request.ReadXml(reader, "request");
            }
            if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "response") {
                this.response.ReadXml(reader, "response");
            }
            if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "fault") {
                this.fault.ReadXml(reader, "fault");
            }
            if (!empty) {
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer) {
            WriteElements(writer, "operationProtection", null);
        }

        public void ReadXml(XmlReader reader) {
            string action;
            ReadElements(reader, "operationProtection", out action);
        }

        public XmlSchema GetSchema() {
            return null;
        }
    }
}
