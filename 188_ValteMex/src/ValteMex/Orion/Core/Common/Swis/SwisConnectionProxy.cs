namespace ValteMex.Orion.Core.Common.Swis
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.ServiceModel.Channels;
  using System.Xml;
  using System.Xml.Linq;
  using ValteMex.InformationService.Contract2;

  /// <summary>
  /// A connection to the information service: SWQL queries (as tables, as XML or as the raw
  /// reply), verbs, and create, read, update and delete of entities. Proxies that cannot answer a
  /// raw query or an XML verb call leave those to this base, which refuses them.
  /// </summary>
  public abstract class SwisConnectionProxy : IInformationServiceProxy2
  {
    public abstract DataTable Query(string query);

    public abstract DataTable Query(string query, IDictionary<string, object> parameters);

    public abstract DataTable Query(string query, bool useSeparateExecutionContext);

    public abstract DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext);

    public abstract XElement QueryXml(string query, IDictionary<string, object> parameters, bool hierarchical = true);

    public virtual Message Query(QueryXmlRequest query)
    {
      throw new NotSupportedException();
    }

    public abstract T Invoke<T>(string entityName, string verbName, params object[] paramaters);

    public virtual XmlElement Invoke(string entity, string verb, params XmlElement[] parameters)
    {
      throw new NotSupportedException();
    }

    public abstract string Create(string entityType, IDictionary<string, object> properties);

    public abstract IDictionary<string, object> Read(string uri);

    public abstract void Update(string uri, IDictionary<string, object> propertiesToUpdate);

    public abstract void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate);

    public abstract void Delete(string uri);

    public abstract void BulkDelete(string[] uris);

    public abstract void Dispose();
  }
}
