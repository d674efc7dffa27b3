/*
 * Wraps another IInformationServiceProxy2 so that each query, invoke and create/read/update/delete
 * call runs inside an ImpersonationContext for a stored user name. The result is captured inside
 * that context and returned after it ends. The overloads taking useSeparateExecutionContext ignore
 * the flag and route through the impersonated overloads. Dispose disposes the wrapped proxy, so
 * the wrapper owns it.
 */
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.Impersonation;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Core.Common.InformationService
{
  // this class will impersonate user for calls to service
  internal class InformationServiceProxyImpersonate : IInformationServiceProxy2
  {
    private IInformationServiceProxy2 proxy;

    private string userName;

    /// <summary>
    /// Both arguments are required; an empty user name is rejected as well as null.
    /// </summary>
    public InformationServiceProxyImpersonate(IInformationServiceProxy2 proxy, string userName)
    {
      if (proxy == null)
        throw new ArgumentNullException("proxy");

      if (string.IsNullOrEmpty(userName))
        throw new ArgumentNullException("userName");

      this.proxy = proxy;
      this.userName = userName;
    }

    public DataTable Query(string query)
    {
      DataTable dataTable;
      // The using block ends the impersonation before the value is returned, and also if the inner
      // call throws.
      using (new ImpersonationContext(userName))
      {
          dataTable = proxy.Query(query);
      }

      return dataTable;
    }

    public DataTable Query(string query, IDictionary<string, object> parameters)
    {
      DataTable dataTable;
      using (new ImpersonationContext(userName))
      {
          dataTable = proxy.Query(query, parameters);
      }

      return dataTable;
    }

    public T Invoke<T>(string entityName, string verbName, params object[] paramaters)
    {
      T value;
      using (new ImpersonationContext(userName))
      {
          value = proxy.Invoke<T>(entityName, verbName, paramaters);
      }

      return value;
    }

    /// <summary>
    /// The flag is dropped; the call behaves exactly like Query(query).
    /// </summary>
    public DataTable Query(string query, bool useSeparateExecutionContext)
    {
      return Query(query);
    }

    public DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext)
    {
      return Query(query, parameters);
    }

    public string Create(string entityType, IDictionary<string, object> properties)
    {
      string uri;

      using (new ImpersonationContext(this.userName))
      {
        uri = this.proxy.Create(entityType, properties);
      }

      return uri;
    }

    public IDictionary<string, object> Read(string uri)
    {
      IDictionary<string, object> properties;

      using (new ImpersonationContext(userName))
      {
        properties = this.proxy.Read(uri);
      }

      return properties;
    }

    public void Update(string uri, IDictionary<string, object> propertiesToUpdate)
    {
      using (new ImpersonationContext(userName))
      {
        this.proxy.Update(uri, propertiesToUpdate);
      }
    }

    public void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate)
    {
      using (new ImpersonationContext(userName))
      {
        this.proxy.BulkUpdate(uris, propertiesToUpdate);
      }
    }

    public void Delete(string uri)
    {
      using (new ImpersonationContext(userName))
      {
        this.proxy.Delete(uri);
      }
    }

    public void BulkDelete(string[] uris)
    {
      using (new ImpersonationContext(userName))
      {
        this.proxy.BulkDelete(uris);
      }
    }

    /// <summary>
    /// No impersonation context is opened here; only the wrapped proxy is disposed.
    /// </summary>
    public void Dispose()
    {
        proxy.Dispose();
    }
  }
}
