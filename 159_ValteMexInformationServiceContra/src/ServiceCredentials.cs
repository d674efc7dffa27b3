using System.ServiceModel;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Credentials a proxy presents to the information service; each kind sets itself on the
    /// channel factory's client credentials.
    /// </summary>
    public abstract class ServiceCredentials
    {
        public abstract void ApplyTo(ChannelFactory channelFactory);
    }

    /// <summary>
    /// A user name and password, sent as the message credential.
    /// </summary>
    public class UsernameCredentials : ServiceCredentials
    {
        private readonly string userName;
        private readonly string password;

        public UsernameCredentials(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        public override void ApplyTo(ChannelFactory channelFactory)
        {
            channelFactory.Credentials.UserName.UserName = userName;
            channelFactory.Credentials.UserName.Password = password;
        }
    }

    /// <summary>
    /// A Windows (domain) account, sent as the Windows client credential.
    /// </summary>
    public class WindowsCredential : ServiceCredentials
    {
        private readonly string domain;
        private readonly string userName;
        private readonly string password;

        public WindowsCredential(string domain, string userName, string password)
        {
            this.domain = domain;
            this.userName = userName;
            this.password = password;
        }

        public override void ApplyTo(ChannelFactory channelFactory)
        {
            channelFactory.Credentials.Windows.ClientCredential = new System.Net.NetworkCredential(userName, password, domain);
        }
    }

    /// <summary>
    /// A client certificate found by its subject name in a certificate store.
    /// </summary>
    public class CertificateCredential : ServiceCredentials
    {
        private readonly string subjectName;
        private readonly System.Security.Cryptography.X509Certificates.StoreLocation storeLocation;
        private readonly System.Security.Cryptography.X509Certificates.StoreName storeName;

        public CertificateCredential(string subjectName,
            System.Security.Cryptography.X509Certificates.StoreLocation storeLocation,
            System.Security.Cryptography.X509Certificates.StoreName storeName)
        {
            this.subjectName = subjectName;
            this.storeLocation = storeLocation;
            this.storeName = storeName;
        }

        public override void ApplyTo(ChannelFactory channelFactory)
        {
            channelFactory.Credentials.ClientCertificate.SetCertificate(storeLocation, storeName,
                System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName, subjectName);
        }
    }
}
