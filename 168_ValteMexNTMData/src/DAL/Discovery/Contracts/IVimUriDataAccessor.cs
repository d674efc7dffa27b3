/*
 * Extends IServiceURIDAL with saving a list of ServiceUri values, reading them all, and deleting
 * one by id or all of them.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.VIM.Data;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    public interface IVimUriDataAccessor : IServiceURIDAL
    {
        void SaveServiceUris(List<ServiceUri> uriList);
        List<ServiceUri> GetUris();
        void DeleteServiceUriById(int id);
        void ClearServiceUris();
    }

}
