/*
 * Keeps a dictionary of named Policy objects and serializes it as a policies document. An
 * extensions block comes first, binding element names to CLR types, and is followed by one policy
 * element per entry. Writing collects those bindings from every assertion of every policy. Reading
 * loads the declared bindings, fills in built-in names that the document does not declare, and
 * passes them to Policy.ReadFrom so each element can be turned into the right type. The remaining
 * members pass straight through to the inner dictionary.
 */
namespace Microsoft.Web.Services3.Design {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Microsoft.Web.Services3.Configuration;

    public class Policies : IDictionary<string, Policy>, IXmlSerializable {

        /// <summary>
        /// Used as the root element's namespace and also declared as the document's default
        /// namespace.
        /// </summary>
        private const string PolicyNamespace = "http://schemas.microsoft.com/wse/2005/06/policy";

        private Dictionary<string, Policy> policies;

        private static Policies defaultPolicies;

        /// <summary>
        /// On first access, loads the configured policies when a policy configuration exists, or
        /// otherwise creates an empty set. Later calls return the same cached instance, even if the
        /// configuration changes.
        /// </summary>
        public static Policies Default {
            get {
                if (defaultPolicies == null) {
                    if (WebServicesConfiguration.PolicyConfiguration != null) {
                        defaultPolicies = WebServicesConfiguration.PolicyConfiguration.GetPolicies();
                    }
                    else {
                        defaultPolicies = new Policies();
                    }
                }
                return defaultPolicies;
            }
        }

        public Policies() {
            this.policies = new Dictionary<string, Policy>();
        }

        public void WriteXml(XmlWriter writer) {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("policies", PolicyNamespace);
            // Declaring the default namespace lets the unprefixed child elements written below
            // inherit it.
            writer.WriteAttributeString("xmlns", PolicyNamespace);
            // Extensions are written before policies because ReadXml needs the name-to-type
            // bindings before it can parse any policy.
            WriteExtensions(writer);
            WritePolicies(writer);
            writer.WriteEndElement();
        }

        private void WriteExtensions(XmlWriter writer) {
            IDictionary<string, Type> extensions = CollectExtensions();
            writer.WriteStartElement("extensions");
            foreach (string name in extensions.Keys) {
                writer.WriteStartElement("extension");
                writer.WriteAttributeString("name", name);
                writer.WriteAttributeString("type", extensions[name].AssemblyQualifiedName);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Merges the extensions reported by every assertion of every policy. A name repeated with
        /// the same type is kept once; the same name with a different type throws
        /// InvalidOperationException, because a reader could not tell which type to create.
        /// </summary>
        private IDictionary<string, Type> CollectExtensions() {
            Dictionary<string, Type> extensions = new Dictionary<string, Type>();
            foreach (Policy policy in this.policies.Values) {
                foreach (PolicyAssertion assertion in policy.Assertions) {
                    IEnumerable<KeyValuePair<string, Type>> assertionExtensions = assertion.GetExtensions();
                    if (assertionExtensions != null) {
                        foreach (KeyValuePair<string, Type> pair in assertionExtensions) {
                            if (extensions.ContainsKey(pair.Key) && extensions[pair.Key] != pair.Value) {
                                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Two or more CLR types are bound to the same policy identifer '{0}'", pair.Key));
                            }
                            else {
                                extensions[pair.Key] = pair.Value;
                            }
                        }
                    }
                }
            }
            return extensions;
        }

        private void WritePolicies(XmlWriter writer) {
            // Each policy is written under its dictionary key, which becomes the id returned by
            // Policy.ReadFrom when the document is read back.
            foreach (string key in this.policies.Keys) {
                this.policies[key].WriteXml(writer, key);
            }
        }

        public void ReadXml(XmlReader reader) {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            // Any failure while parsing, including an unresolvable extension type or a duplicate
            // name, is rethrown as a FormatException that keeps the original exception as its
            // inner exception.
            try {
                bool empty = reader.IsEmptyElement;
                // An empty policies element has no children and no end tag, so it produces an
                // empty collection.
                reader.ReadStartElement("policies");
                if (!empty) {
                    IDictionary<string, Type> extensions = ReadExtensions(reader);
                    ReadPolicies(reader, extensions);
                    reader.ReadEndElement();
                }
            }
            catch (Exception ex) {
                throw new FormatException("Failed parsing the policy document.", ex);
            }
        }

        private void ReadPolicies(XmlReader reader, IDictionary<string, Type> extensions) {
            // Reads consecutive policy elements and stops at the first node that is not one.
            while (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "policy") {
                string id;
                Policy policy = Policy.ReadFrom(reader, extensions, out id);
                // A duplicate id is rejected rather than overwriting the policy read earlier.
                if (ContainsKey(id)) {
                    throw new FormatException(string.Format(CultureInfo.CurrentCulture, "Policy with name '{0}' is defined multiple times.", id));
                }
                this[id] = policy;
            }
        }
        private IDictionary<string, Type> ReadExtensions(XmlReader reader) {
            Dictionary<string, Type> extensions = new Dictionary<string, Type>();
            reader.MoveToContent();
            // The extensions element is optional. Without it, only the built-in bindings are
            // returned.
            if (reader.LocalName == "extensions") {
                bool empty = reader.IsEmptyElement;
                reader.ReadStartElement("extensions");
                if (!empty) {
                    while (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "extension") {
                        string name = null;
                        // Both name and type attributes must be present; a missing one throws
                        // FormatException.
                        if (!PolicyAssertion.TryGetAttribute<string>(reader, "name", ref name)) {
                            throw new FormatException("All 'extension' elements in policy must specify 'name' attribute.");
                        }
                        string type = null;
                        if (!PolicyAssertion.TryGetAttribute<string>(reader, "type", ref type)) {
                            throw new FormatException("All 'extension' elements in policy must specify 'type' attribute.");
                        }
                        if (extensions.ContainsKey(name)) {
                            throw new FormatException(string.Format(CultureInfo.CurrentCulture, "Policy extension with name '{0}' is defined multiple times.", name));
                        }
                        // Extension elements carry only attributes, so any content inside one is
                        // not read.
                        bool extensionEmpty = reader.IsEmptyElement;
                        reader.ReadStartElement();
                        if (!extensionEmpty) {
                            reader.ReadEndElement();
                        }
                        // Throws when the type name cannot be resolved, and the match is
                        // case-sensitive; ReadXml wraps that error as a FormatException.
                        extensions[name] = Type.GetType(type, true, false);
                    }
                    reader.ReadEndElement();
                }
            }
            // Added after the declared extensions so that a name declared in the document keeps
            // the document's type.
            AddBuiltInExtensions(extensions);
            return extensions;
        }

        private void AddBuiltInExtensions(Dictionary<string, Type> extensions) {
            AddBuiltInExtension(extensions, "usernameForCertificateSecurity", typeof(UsernameForCertificateAssertion));
            AddBuiltInExtension(extensions, "usernameOverTransportSecurity", typeof(UsernameOverTransportAssertion));
            AddBuiltInExtension(extensions, "kerberosSecurity", typeof(KerberosAssertion));
            AddBuiltInExtension(extensions, "anonymousForCertificateSecurity", typeof(AnonymousForCertificateAssertion));
            AddBuiltInExtension(extensions, "mutualCertificate10Security", typeof(MutualCertificate10Assertion));
            AddBuiltInExtension(extensions, "mutualCertificate11Security", typeof(MutualCertificate11Assertion));
            AddBuiltInExtension(extensions, "authorization", typeof(AuthorizationAssertion));
            AddBuiltInExtension(extensions, "kerberos", typeof(KerberosTokenProvider));
            AddBuiltInExtension(extensions, "x509", typeof(X509TokenProvider));
            AddBuiltInExtension(extensions, "username", typeof(UsernameTokenProvider));
            AddBuiltInExtension(extensions, "requireSoapHeader", typeof(RequireSoapHeaderAssertion));
            AddBuiltInExtension(extensions, "requireActionHeader", typeof(RequireActionHeaderAssertion));
        }

        /// <summary>
        /// Adds the built-in type only when the name is still free, so document declarations take
        /// precedence.
        /// </summary>
        private void AddBuiltInExtension(Dictionary<string, Type> extensions, string name, Type type) {
            if (!extensions.ContainsKey(name)) {
                extensions[name] = type;
            }
        }

        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key; the setter adds a new entry or
        /// replaces an existing one.
        /// </summary>
        public Policy this[string key] {
            get {
                return this.policies[key];
            }
            set {
                this.policies[key] = value;
            }
        }

        public ICollection<string> Keys {
            get {
                return this.policies.Keys;
            }
        }

        public ICollection<Policy> Values {
            get {
                return this.policies.Values;
            }
        }

        public bool ContainsKey(string key) {
            return this.policies.ContainsKey(key);
        }

        /// <summary>
        /// Unlike the indexer setter, this throws ArgumentException when the key already exists.
        /// </summary>
        public void Add(string key, Policy value) {
            this.policies.Add(key, value);
        }

        public bool Remove(string key) {
            return this.policies.Remove(key);
        }

        public bool TryGetValue(string key, out Policy value) {
            return this.policies.TryGetValue(key, out value);
        }

        public int Count {
            get { return ((ICollection<KeyValuePair<string, Policy>>)this.policies).Count; }
        }

        public bool IsReadOnly {
            get { return ((ICollection<KeyValuePair<string, Policy>>)this.policies).IsReadOnly; }
        }

        void ICollection<KeyValuePair<string, Policy>>.Add(KeyValuePair<string, Policy> item) {
            ((ICollection<KeyValuePair<string, Policy>>)this.policies).Add(item);
        }

        public void Clear() {
            ((ICollection<KeyValuePair<string, Policy>>)this.policies).Clear();
        }

        bool ICollection<KeyValuePair<string, Policy>>.Contains(KeyValuePair<string, Policy> item) {
            return ((ICollection<KeyValuePair<string, Policy>>)this.policies).Contains(item);
        }

        void ICollection<KeyValuePair<string, Policy>>.CopyTo(KeyValuePair<string, Policy>[] array, int arrayIndex) {
            ((ICollection<KeyValuePair<string, Policy>>)this.policies).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, Policy>>.Remove(KeyValuePair<string, Policy> item) {
            return ((ICollection<KeyValuePair<string, Policy>>)this.policies).Remove(item);
        }

        IEnumerator<KeyValuePair<string, Policy>> IEnumerable<KeyValuePair<string, Policy>>.GetEnumerator() {
            return ((IEnumerable<KeyValuePair<string, Policy>>)this.policies).GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator yields KeyValuePair&lt;string, Policy&gt; items, just like
        /// the explicitly implemented generic one.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator() {
            return ((System.Collections.IEnumerable)this.policies).GetEnumerator();
        }
    }
}
