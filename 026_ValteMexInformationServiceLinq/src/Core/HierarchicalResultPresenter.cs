/*
 * Turns an XML SWQL result into a List<T> of populated objects. The constructor reads the template
 * element first; without one it throws ArgumentException. ProcessEntity records, recursively, each
 * entity's type name, its property names, and the entity-set names that lead to nested entities.
 * GetResult then maps each child of the data element through CreateInstanceOfType. That method
 * fills scalar and array properties through ValueConvertor using the proxy's StorageCulture. It
 * stores related entities, built by recursion, into private fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using ValteMex.InformationService.Linq.Helpers;

namespace ValteMex.InformationService.Linq.Core
{
    internal class HierarchicalResultPresenter<T> : IHierarchicalResultPresenter
    {
        private XNamespace ns = @"http://schemas.valtemex.com/2007/08/informationservice";

        /// <summary>
        /// Stores parsed XML result.
        /// </summary>
        private XElement source;

        /// <summary>
        /// Instance of a proxy settings.
        /// </summary>
        private LinqProxySettings proxySettings;

        /// <summary>
        /// Mappings of entity types as they are parsed from definition.
        /// </summary>
        private Dictionary<string, string> entityTypes;

        /// <summary>
        /// Maps an entitySet element name to the name of the first entity declared inside it.
        /// </summary>
        private Dictionary<string, string> entitySets;

        /// <summary>
        /// Mappings of available properties for each entity as they are parsed from definition.
        /// </summary>
        private Dictionary<string, HashSet<string>> propertiesPerEntity;

        /// <summary>
        /// Initializes a new instance of the HierarchicalResultPresenter using an XML string and object creation templates.
        /// </summary>
        /// <param name="result">The result of SWQL query represented by XML document.</param>
        public HierarchicalResultPresenter(XElement result, LinqProxySettings proxySettings)
        {
            this.source = result;
            this.entityTypes = new Dictionary<string, string>();
            this.entitySets = new Dictionary<string, string>();
            this.propertiesPerEntity = new Dictionary<string, HashSet<string>>();
            this.proxySettings = proxySettings;
            this.ReadStructure();
        }

        private void ReadStructure()
        {
            XElement template = source.Descendants(ns + "template").FirstOrDefault();
            if (template == null)
                throw new ArgumentException(@"XML result has no structure information (template)");
            ProcessEntity(template.Element(ns + "entity"));
        }

        /// <summary>
        /// Adding the entity name throws on duplicates, so each entity name may appear once in the
        /// template. Repeated property names collapse in the HashSet.
        /// </summary>
        private void ProcessEntity(XElement xElement)
        {
            var name = xElement.Attribute("name").Value;
            entityTypes.Add(name, xElement.Attribute("type").Value);
            foreach (var child in xElement.Elements())
            {
                if (child.Name == ns + "property")
                {
                    var propertyName = child.Attribute("name").Value;
                    if (!propertiesPerEntity.ContainsKey(name))
                    {
                        propertiesPerEntity.Add(name, new HashSet<string>());
                    }

                    this.propertiesPerEntity[name].Add(propertyName);
                }
                if (child.Name == ns + "entitySet")
                {
                    foreach (var el in child.Elements())
                    {
                        // Only the first child's name is recorded for a set, but every child
                        // entity is still processed.
                        if (!entitySets.ContainsKey(child.Attribute("name").Value))
                        {
                            entitySets.Add(child.Attribute("name").Value, el.Attribute("name").Value);
                        }
                        ProcessEntity(el);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no data element, and an empty list when data has no children.
        /// </summary>
        public object GetResult()
        {
            var data = this.source.Descendants(ns + "data").FirstOrDefault();
            if (data == null)
                return null;

            var elements = data.Elements();

            List<T> items = new List<T>();
            foreach (var element in elements)
            {
                items.Add(this.CreateInstanceOfType<T>(element));
            }

            return items;
        }

        private T1 CreateInstanceOfType<T1>(XElement element)
        {
            return (T1)this.CreateInstanceOfType(element, typeof(T1));
        }

        private string GetEncodedValueIfNeeded(XElement el)
        {
            string value = el.Value;

            // A missing isEncoded attribute means plain text; "true" in any case means
            // Base64-encoded UTF-8, and invalid Base64 throws FormatException.
            bool isEnconded = (el.Attribute("isEncoded")?.Value ?? "false").Equals("true", StringComparison.OrdinalIgnoreCase);
            if (!isEnconded)
            {
                return value;
            }

            byte[] encodedBytes = Convert.FromBase64String(value);
            return Encoding.UTF8.GetString(encodedBytes);
        }

        private object CreateInstanceOfType(XElement element, Type resultType)
        {
            // resultType must have a public parameterless constructor.
            object newInstance = Activator.CreateInstance(resultType);
            var rType = newInstance.GetType();

            string name = element.Name.LocalName;
            IEnumerable<XElement> innerElements = null;
            // If the element is itself a known entity, its children are its properties. Otherwise
            // it is treated as a wrapper: the first grandchild is taken as the entity, and its
            // name and children are used.
            if (this.propertiesPerEntity.ContainsKey(element.Name.LocalName))
            {
                innerElements = element.Elements();
            }
            else
            {
                var children = element.Elements().ToList();
                if (children.Count > 0 && children[0].HasElements)
                {
                    var innerType = children[0].Elements().FirstOrDefault();
                    if (innerType != null)
                    {
                        name = innerType.Name.LocalName;
                        innerElements = innerType.Elements();
                    }
                }
            }

            if (innerElements != null)
            {
                foreach (XElement el in innerElements)
                {
                    var masterProperty = el.Name.LocalName;
                    if (this.propertiesPerEntity.ContainsKey(name) && this.propertiesPerEntity[name].Contains(masterProperty))
                    {
                        PropertyInfo property = null;
                        // Looks for a matching property, dropping the last character after each
                        // miss. For example, "Nodes" is tried first and then "Node". When the name
                        // runs out without a match, the element is skipped.
                        while (string.IsNullOrEmpty(masterProperty) == false)
                        {
                            property = this.GetPropertyInfoFromCustomAttribute(rType, masterProperty);
                            if (property != null)
                                break;

                            masterProperty = masterProperty.Substring(0, masterProperty.Length - 1);
                        }

                        if (property == null)
                            continue;

                        // A leaf element gives one converted value. An element with children gives
                        // a string array of their decoded texts, which ValueConvertor turns into
                        // the property's array type.
                        if (el.HasElements == false)
                        {
                            var value = GetEncodedValueIfNeeded(el);

                            property.SetValue(newInstance, ValueConvertor.ChangeType(property.PropertyType, value, proxySettings.StorageCulture), null);
                        }
                        else
                        {
                            property.SetValue(newInstance, ValueConvertor.ChangeType(property.PropertyType, el.Elements().Select(p => GetEncodedValueIfNeeded(p)).ToArray(), proxySettings.StorageCulture), null);
                        }
                    }
                    else
                    {
                        string newType;

                        // An element that is neither a declared property nor a known entity set
                        // ends the mapping with an exception.
                        if (!this.entitySets.TryGetValue(el.Name.LocalName, out newType))
                        {
                            throw new ArgumentOutOfRangeException($"There is element {el.Name.ToString()} which has no purpose.");
                        }

                        var mappedClass = entityTypes[newType];

                        // Find assembly which might define predeclared object which is target of relationship
                        var predeclarationType = resultType?.GetProperty(masterProperty)?.PropertyType;
                        if (predeclarationType == null)
                        {
                            // Fallback search over loaded assemblies whose full name contains the
                            // library namespace prefix. Each is tried for a type named "<assembly
                            // simple name>.<mapped class>". Plugin assemblies are also scanned for
                            // an EntityAttribute whose EntityName matches, ignoring case. The
                            // first hit wins.
                            foreach (var ass in AppDomain.CurrentDomain.GetAssemblies().Where(p => p.FullName.Contains("ValteMex.InformationService.Linq.")))
                            {
                                predeclarationType = ass.GetType(ass.FullName.Substring(0, ass.FullName.IndexOf(",")) + "." + mappedClass);
                                if (predeclarationType == null && ass.FullName.StartsWith("ValteMex.InformationService.Linq.Plugins", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (var expectedType in ass.GetTypes())
                                    {
                                        var customAttribute = expectedType.GetCustomAttribute<EntityAttribute>();
                                        if (customAttribute != null && customAttribute.EntityName.Equals(mappedClass, StringComparison.OrdinalIgnoreCase))
                                        {
                                            predeclarationType = expectedType;
                                            break;
                                        }
                                    }
                                }

                                if (predeclarationType != null)
                                {
                                    break;
                                }
                            }
                        }

                        // Create and fill array with instances of the related object type
                        var p = new List<object>();
                        // Only children named after the nested entity are instantiated.
                        foreach (var xElement in el.Elements(this.ns + newType))
                        {
                            p.Add(this.CreateInstanceOfType(xElement, predeclarationType));
                        }

                        // The related list is stored into a non-public instance field named "_"
                        // plus the element name. The result type must declare that field with a
                        // type that accepts a List<object>.
                        var targetField = rType.GetField("_" + masterProperty, BindingFlags.NonPublic | BindingFlags.Instance);
                        targetField.SetValue(newInstance, p);
                    }
                }
            }

            return newInstance;
        }

        /// <summary>
        /// Deterimnes, whether a property corresponds to the element name from XML result.
        /// This method iterates through properties attributed by PropertyAttribute.
        /// </summary>
        /// <param name="masterType">The type of instance to with the property belongs.</param>
        /// <param name="elName">The XML element name which is tested.</param>
        /// <returns>The PropertyInfo matching elName. Null otherwise.</returns>
        private PropertyInfo GetPropertyInfoFromCustomAttribute(Type masterType, string elName)
        {
            // Returns the first property, in GetProperties order, whose own name or
            // PropertyAttribute name equals elName ignoring case; the own name is checked first
            // for each property.
            foreach (PropertyInfo prop in masterType.GetProperties())
            {
                if (prop.Name.Equals(elName, StringComparison.OrdinalIgnoreCase))
                    return prop;

                var attribute = prop.GetCustomAttribute<PropertyAttribute>();
                if (attribute != null && attribute.PropertyName.Equals(elName, StringComparison.OrdinalIgnoreCase))
                {
                    return prop;
                }
            }

            return null;
        }
    }
}
