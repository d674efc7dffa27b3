/*
 * Reads, writes and deletes rows of the COREConnectionDetails table, mapping each row to a
 * COREConnectionDetails model. Every public method calls InitValidator before it uses sqlHelper or
 * provider. StoreConnectionDetails acts as an upsert: it tries an UPDATE and, if that matches no
 * row, falls back to Clear followed by an INSERT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;

namespace ValteMex.NTM.Data.DAL
{
public class COREConnectionDetailsDAL : DirectDatabaseAccessorBase, ICOREConnectionDetailsDataAccessor
{
    public List<COREConnectionDetails> GetConnectionDetails()
    {
        InitValidator();

        // Columns are read by ordinal in the callback, so this SELECT must keep the order Id,
        // ServerAddress, Login, Password, MapId.
        return sqlHelper.ExecuteReader(null, "SELECT Id, ServerAddress, [Login], [Password], MapId FROM COREConnectionDetails", reader =>
        {
            var result = new List<COREConnectionDetails>();
            while (reader.Read())
            {
                // MapId is stored as text. NULL gives a null MapId, while a non-null value that is
                // not a GUID string makes Guid.Parse throw FormatException.
                Guid? mapId = null;
                if (!reader.IsDBNull(4))
                {
                    mapId = Guid.Parse(reader.GetString(4));
                }
                result.Add(new COREConnectionDetails
                {
                    Id = reader.GetInt32(0),
                    ServerAddress = reader.GetString(1),
                    Login = reader.GetString(2),
                    Password = reader.GetString(3),
                    MapId = mapId
                });
            }
            return result;
        }, Array.Empty<DbParameter>());
    }

    public void StoreConnectionDetails(COREConnectionDetails connectionDetails)
    {
        InitValidator();

        // The same array is reused by the fallback INSERT, which leaves @Id unused.
        var parameters = new[]
        {
            provider.ProvideDbParameter("@Id", DbType.Int32, connectionDetails.Id),
            provider.ProvideDbParameter("@ServerAddress", DbType.String, connectionDetails.ServerAddress),
            provider.ProvideDbParameter("@Login", DbType.String, connectionDetails.Login),
            provider.ProvideDbParameter("@Password", DbType.String, connectionDetails.Password),
            provider.ProvideDbParameter("@MapId", DbType.String, GetValueOrDBNull(connectionDetails.MapId?.ToString()))
        };

        var result = sqlHelper.ExecuteNonQuery(null, "UPDATE COREConnectionDetails SET ServerAddress = @ServerAddress, [Login] = @Login, [Password] = @Password, MapId = @MapId WHERE Id = @Id", parameters);
        // result must be > 0 if the record was updated
        if (result == 0)
        {
            // When no row has this Id, every row is deleted first, so the table ends with only the
            // inserted row. The INSERT leaves out Id, so the stored Id is set by the table, not
            // taken from connectionDetails.Id.
            Clear();
            sqlHelper.ExecuteNonQuery(null, "INSERT INTO COREConnectionDetails (ServerAddress, [Login], [Password], MapId) VALUES (@ServerAddress, @Login, @Password, @MapId)", parameters);
        }
    }

    public void RemoveConnectionDetails(int connectionId)
    {
        InitValidator();

        sqlHelper.ExecuteNonQuery(null, "DELETE FROM COREConnectionDetails WHERE Id = @id",
            new[] { provider.ProvideDbParameter("@id", DbType.Int32, connectionId) });
    }

    public void Clear()
    {
        InitValidator();

        sqlHelper.ExecuteNonQuery("DELETE FROM COREConnectionDetails");
    }
}
}
