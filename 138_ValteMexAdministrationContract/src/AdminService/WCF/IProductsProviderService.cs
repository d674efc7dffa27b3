/*
 * WCF contract with one call that returns the available products as a sequence of strings.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IProductsProviderService
    {
        [OperationContract]
        IEnumerable<string> GetProducts();
    }
}
