/*
 * Declares a WCF contract that starts a download of package references for given installer
 * metadata, cancels it, and sets a download cookie with an expiry time.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.WCF;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IDownloadService
    {
        [OperationContract]
        Task InitiateDownload(IEnumerable<PackageReference> packages, InstallerMetadataDto installer);

        [OperationContract]
        void CancelDownload();

        [OperationContract]
        void SetDownloadCookie(string name, string value, System.DateTime expires);
    }
}
