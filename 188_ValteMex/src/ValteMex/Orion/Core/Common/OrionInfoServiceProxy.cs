namespace ValteMex.Orion.Core.Common
{
  using System;
  using System.Diagnostics;
  using System.Linq;
  using System.ServiceModel;
  using System.ServiceModel.Channels;
  using System.Xml;
  using ValteMex.InformationService.Contract2;
  using ValteMex.Orion.Common;
  using ValteMex.Data.SQL;
  using ValteMex.Orion.Core.Common.Indications;

  /// <summary>
  /// Information Service Client with sql events
  /// </summary>
  [Obsolete("Use ValteMex.Orion.Core.Common.Swis.ISwisConnectionProxy instead")]
  public class OrionInfoServiceProxy : InfoServiceProxy, IInformationService
  {
    /// <summary>
    /// <see cref="QueryExecuted"/>
    /// </summary>
    public static event EventHandler<SqlExecutedEventArgs> QueryExecuted;

    /// <summary>
    /// <see cref="OperationExecuted"/>
    /// </summary>
    public static event EventHandler<SqlExecutedEventArgs> OperationExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="endpointConfiguration">
    /// The endpoint Configuration.
    /// </param>
    public OrionInfoServiceProxy(string endpointConfiguration) : base(endpointConfiguration)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="endpointConfiguration">
    /// The endpoint Configuration.
    /// </param>
    /// <param name="credentials">
    /// The credentials.
    /// </param>
    public OrionInfoServiceProxy(
      string endpointConfiguration, 
      ServiceCredentials credentials) : base(endpointConfiguration, credentials)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="endpointConfiguration">
    /// The endpoint Configuration.
    /// </param>
    /// <param name="remoteAddress">
    /// The remote Address.
    /// </param>
    public OrionInfoServiceProxy(
      string endpointConfiguration, 
      string remoteAddress) : base(endpointConfiguration, remoteAddress)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="endpointConfiguration">
    /// The endpoint Configuration.
    /// </param>
    /// <param name="remoteAddress">
    /// The remote Address.
    /// </param>
    /// <param name="credentials">
    /// The credentials.
    /// </param>
    public OrionInfoServiceProxy(
      string endpointConfiguration, 
      string remoteAddress, 
      ServiceCredentials credentials) : base(endpointConfiguration, remoteAddress, credentials)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    public OrionInfoServiceProxy(Uri address) : base(address)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    /// <param name="binding">
    /// The binding.
    /// </param>
    /// <param name="credentials">
    /// The credentials.
    /// </param>
    public OrionInfoServiceProxy(Uri address, Binding binding, ServiceCredentials credentials)
      : base(address, binding, credentials)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OrionInfoServiceProxy"/> class.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    /// <param name="binding">
    /// The binding.
    /// </param>
    /// <param name="credentials">
    /// The credentials.
    /// </param>
    public OrionInfoServiceProxy(
      EndpointAddress address, 
      Binding binding, 
      ServiceCredentials credentials) : base(address, binding, credentials)
    {
    }

    /// <summary>
    /// The invoke.
    /// </summary>
    /// <param name="entity">
    /// The entity.
    /// </param>
    /// <param name="verb">
    /// The verb.
    /// </param>
    /// <param name="parameters">
    /// The parameters.
    /// </param>
    /// <returns>xml element</returns>
    public override XmlElement Invoke(string entity, string verb, params XmlElement[] parameters)
    {
      // The handler is read once before the call, so subscribers added during the operation are
      // not notified. The later null check and invocation also use this same snapshot.
      var handler = OperationExecuted;
      var stopwatch = Stopwatch.StartNew();

      // If the base call throws, the exception propagates and no event is raised, so only
      // completed operations are reported.
      var result = base.Invoke(entity, verb, parameters);
      stopwatch.Stop();
      if (handler != null)
      {
        var sqlEventArgs = new SqlExecutedEventArgs
        {
          QueryTime = stopwatch.Elapsed,
          Sql = "INVOKE " + entity + "." + verb,
          SqlParameters = GetOperationParametersString(parameters)
        };

        // The event is static, so there is no instance to pass as sender and it is always null.
        handler(null, sqlEventArgs);
      }

      return result;
    }

    /// <summary>
    /// The create.
    /// </summary>
    /// <param name="entityType">
    /// The entity type.
    /// </param>
    /// <param name="properties">
    /// The properties.
    /// </param>
    /// <returns>
    /// a string
    /// </returns>
    public override string Create(string entityType, PropertyBag properties)
    {
      var handler = OperationExecuted;
      var stopwatch = Stopwatch.StartNew();

      var result = base.Create(entityType, properties);
      stopwatch.Stop();
      if (handler != null)
      {
        var sqlEventArgs = new SqlExecutedEventArgs
        {
          QueryTime = stopwatch.Elapsed,
          Sql = "CREATE " + entityType,
          SqlParameters = GetOperationParametersString(properties)
        };

        handler(null, sqlEventArgs);
      }

      return result;
    }

    /// <summary>
    /// The update.
    /// </summary>
    /// <param name="uri">
    /// The uri.
    /// </param>
    /// <param name="properties">
    /// The properties.
    /// </param>
    public override void Update(string uri, PropertyBag properties)
    {
      var handler = OperationExecuted;
      var stopwatch = Stopwatch.StartNew();

      base.Update(uri, properties);
      stopwatch.Stop();
      if (handler != null)
      {
        var sqlEventArgs = new SqlExecutedEventArgs
        {
          QueryTime = stopwatch.Elapsed,
          Sql = "UPDATE " + uri,
          SqlParameters = GetOperationParametersString(properties)
        };

        handler(null, sqlEventArgs);
      }
    }

    /// <summary>
    /// The delete.
    /// </summary>
    /// <param name="uri">
    /// The uri.
    /// </param>
    public override void Delete(string uri)
    {
      var handler = OperationExecuted;
      var stopwatch = Stopwatch.StartNew();

      base.Delete(uri);
      stopwatch.Stop();
      if (handler != null)
      {
        // Delete carries no property bag, so the parameters text is always empty.
        var sqlEventArgs = new SqlExecutedEventArgs
        {
          QueryTime = stopwatch.Elapsed,
          Sql = "DELETE " + uri,
          SqlParameters = string.Empty
        };

        handler(null, sqlEventArgs);
      }
    }

    /// <summary>
    /// The query.
    /// </summary>
    /// <param name="request">
    /// The request.
    /// </param>
    /// <returns>a message</returns>
    Message IInformationService.Query(QueryXmlRequest request)
    {
      // The event is raised only for queries made through the IInformationService interface, since
      // this is an explicit implementation.
      var handler = QueryExecuted;
      var stopwatch = Stopwatch.StartNew();

      // A simple-name call cannot bind to an explicit interface implementation, so this reaches
      // the class's own Query rather than recursing.
      var result = Query(request);
      stopwatch.Stop();
      if (handler != null)
      {
        var sqlEventArgs = new SqlExecutedEventArgs
        {
          QueryTime = stopwatch.Elapsed,
          Sql = request.query,
          SqlParameters = GetQueryParametersString(request.parameters)
        };

        handler(null, sqlEventArgs);
      }

      return result;
    }

    /// <summary>
    /// Formats a bag as text with a leading space so it can follow the operation text. For example,
    /// {A=1, B=2} gives " (A = 1, B = 2)". A null or empty bag gives an empty string.
    /// </summary>
    private static string GetOperationParametersString(PropertyBag elements)
    {
      var sqlParameters = string.Empty;

      if (elements != null && elements.Count > 0)
      {
        var parametersBuilder = new System.Text.StringBuilder();
        parametersBuilder.Append(" (");
        parametersBuilder.Append(
          string.Join(
            ", ", 
            elements.Select(x => string.Format("{0} = {1}", x.Key, x.Value))));
        parametersBuilder.Append(")");
        sqlParameters = parametersBuilder.ToString();
      }

      return sqlParameters;
    }

    private static string GetOperationParametersString(XmlElement[] elements)
    {
      var sqlParameters = string.Empty;

      if (elements != null && elements.Length > 0)
      {
        var parametersBuilder = new System.Text.StringBuilder();
        parametersBuilder.Append(" (");
        // Null elements are shown as "<null>" rather than failing. For example, two elements where
        // the second is null give " (<x/>, <null>)".
        parametersBuilder.Append(string.Join(", ", elements.Select(x => x?.OuterXml ?? "<null>")));
        parametersBuilder.Append(")");
        sqlParameters = parametersBuilder.ToString();
      }

      return sqlParameters;
    }

    private static string GetQueryParametersString(PropertyBag parameterBag)
    {
      var sqlParameters = string.Empty;

      if (parameterBag != null && parameterBag.Count > 0)
      {
        var parametersBuilder = new System.Text.StringBuilder();
        parametersBuilder.Append(" (");
        foreach (var pair in parameterBag)
        {
          // The builder holds only " (" until the first pair is written, so any longer length
          // means a separator is needed. For example, {a=1, b=2} gives " (a=1, b=2)", with no
          // spaces around "=" unlike the operation format.
          if (parametersBuilder.Length > " (".Length)
          {
            parametersBuilder.Append(", ");
          }

          parametersBuilder.AppendFormat("{0}={1}", pair.Key, pair.Value);
        }

        parametersBuilder.Append(")");
        sqlParameters = parametersBuilder.ToString();
      }

      return sqlParameters;
    }
  }
}
