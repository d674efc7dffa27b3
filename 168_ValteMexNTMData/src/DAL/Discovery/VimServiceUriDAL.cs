/*
 * Keeps the list of VIM service URIs in the VimServiceUri table through sqlHelper and provider,
 * calling InitValidator before each operation. Saving reads the current rows first and inserts
 * only the URIs not already stored. Reads return rows ordered by Id, and GetVMServiceURIs reuses
 * GetUris to produce the VIM model type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.VIM.Common.Models;
using ValteMex.VIM.Data;

namespace ValteMex.NTM.Data.DAL.Discovery
{
    public class VimServiceUriDAL : DirectDatabaseAccessorBase, IVimUriDataAccessor, IServiceURIDAL
    {
        public void SaveServiceUris(List<ServiceUri> uriList)
        {
            InitValidator();
            var existing = GetUris();

            // The match is an exact string comparison against the stored rows; each URI to insert
            // becomes a one-value ArrayList matching the single @Uri parameter.
            var listToSave = (from serviceUri in uriList
                              where existing.All(uri => uri.Uri != serviceUri.Uri)
                              select new ArrayList { serviceUri.Uri }).ToList();

            // The parameter is declared without a value as a string of size 512, and values
            // supplies one row per new URI.
            sqlHelper.ExecuteNonQuery(query: "INSERT INTO VimServiceUri (Uri) VALUES (@Uri)",
                parameters: new List<DbParameter>
                    {
                        provider.ProvideNoValueDbParameter("@Uri", DbType.String, 512)
                    },
                values: listToSave);
        }

        public List<ServiceUri> GetUris()
        {
            InitValidator();
            return sqlHelper.ExecuteReader(
                executor: reader =>
                    {
                        var server = new List<ServiceUri>();
                        while (reader.Read())
                        {
                            // Column positions 0 and 1 depend on SELECT *, so the table's column
                            // order must stay Id, then Uri.
                            server.Add(new ServiceUri { Id = reader.GetInt32(0), Uri = reader.GetString(1) });
                        }

                        return server;
                    },
                query: "SELECT * FROM VimServiceUri ORDER BY Id");
        }

        public void DeleteServiceUriById(int id)
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(query: "DELETE FROM VimServiceUri WHERE Id = @Id",
                parameters: provider.ProvideDbParameter("@Id", DbType.Int32, id));
        }

        public void ClearServiceUris()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(query: "DELETE FROM VimServiceUri");
        }

        public IEnumerable<ServiceURI> GetVMServiceURIs()
        {
            InitValidator();
            // Copies Id and Uri into the VIM ServiceURI model; ToList builds the list before
            // returning.
            return GetUris().Select(
                serviceUri =>
                    {
                        ServiceURI ret = new ServiceURI { Id = serviceUri.Id, URI = serviceUri.Uri };
                        return ret;
                    }).ToList();
        }
    }
}
