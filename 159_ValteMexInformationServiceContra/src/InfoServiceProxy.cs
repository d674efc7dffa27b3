using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using ValteMex.InformationService.Contract2.Impersonation;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Client of the information service. Each call opens the channel on first use and carries
    /// the thread's current SwisSettingsContext and ImpersonationContext as message headers
    /// (SwisSettings and Impersonate, in the service's namespace).
    /// </summary>
    public class InfoServiceProxy : SwisProxyBase<IInformationServiceChannel>, IInformationService
    {
        public const string SettingsHeaderName = "SwisSettings";
        public const string ImpersonateHeaderName = "Impersonate";
        public const string HeaderNamespace = InformationServiceNamespace.Value;

        public InfoServiceProxy(string endpointConfiguration) : base(endpointConfiguration)
        {
        }

        public InfoServiceProxy(string endpointConfiguration, ServiceCredentials credentials)
            : base(endpointConfiguration, credentials)
        {
        }

        public InfoServiceProxy(string endpointConfiguration, string remoteAddress)
            : base(endpointConfiguration, remoteAddress)
        {
        }

        public InfoServiceProxy(string endpointConfiguration, string remoteAddress, ServiceCredentials credentials)
            : base(endpointConfiguration, remoteAddress, credentials)
        {
        }

        public InfoServiceProxy(Uri address) : base(address)
        {
        }

        public InfoServiceProxy(Uri address, Binding binding, ServiceCredentials credentials)
            : base(address, binding, credentials)
        {
        }

        public InfoServiceProxy(EndpointAddress address, Binding binding, ServiceCredentials credentials)
            : base(address, binding, credentials)
        {
        }

        public virtual Message Query(QueryXmlRequest query)
        {
            return Call(channel => channel.Query(query));
        }

        public virtual XmlElement Invoke(string entity, string verb, params XmlElement[] parameters)
        {
            return Call(channel => channel.Invoke(entity, verb, parameters));
        }

        public virtual string Create(string entityType, PropertyBag properties)
        {
            return Call(channel => channel.Create(entityType, properties));
        }

        public virtual PropertyBag Read(string uri)
        {
            return Call(channel => channel.Read(uri));
        }

        public virtual void Update(string uri, PropertyBag propertiesToUpdate)
        {
            Call(channel => { channel.Update(uri, propertiesToUpdate); return 0; });
        }

        public virtual void BulkUpdate(string[] uris, PropertyBag propertiesToUpdate)
        {
            Call(channel => { channel.BulkUpdate(uris, propertiesToUpdate); return 0; });
        }

        public virtual void Delete(string uri)
        {
            Call(channel => { channel.Delete(uri); return 0; });
        }

        public virtual void BulkDelete(string[] uris)
        {
            Call(channel => { channel.BulkDelete(uris); return 0; });
        }

        private T Call<T>(Func<IInformationServiceChannel, T> call)
        {
            if (InfoService == null)
                Open();

            SwisSettingsContext settings = SwisSettingsContext.Current;
            ImpersonationContext impersonation = ImpersonationContext.Current;
            if (settings == null && impersonation == null)
                return call(InfoService);

            using (new OperationContextScope(InfoService))
            {
                MessageHeaders headers = OperationContext.Current.OutgoingMessageHeaders;
                if (settings != null)
                    headers.Add(MessageHeader.CreateHeader(SettingsHeaderName, HeaderNamespace, settings));
                if (impersonation != null)
                    headers.Add(MessageHeader.CreateHeader(ImpersonateHeaderName, HeaderNamespace, impersonation.UserName));
                return call(InfoService);
            }
        }
    }
}
