/*
 * WCF contract that starts an installation either with no arguments or with an explicit set of
 * product models, which WCF must be able to serialize.
 */
using ValteMex.Administration.ProductCatalog.Model;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IInstallationRunnerService
    {
        [OperationContract]
        void Start();

        [OperationContract]
        void StartWithProductsToInstall(IEnumerable<ProductModel> products);
    }
}
