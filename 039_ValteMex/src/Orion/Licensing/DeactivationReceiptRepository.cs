/*
 * Stores deactivation receipts. InitializeFile picks a token and a path under the machine-wide
 * application data folder, and the caller writes the receipt there. Save then reads that text and
 * inserts it into Licensing_DeactivationReceipts keyed by the token, and FindOne fetches a row by
 * the same token. Each method opens its own command through SqlHelper, and no state is kept
 * between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Licensing
{
    public class DeactivationReceiptRepository : IDeactivationReceiptRepository
    {
        public DeactivationReceiptFile InitializeFile()
        {
            var token = SequentialGuid.NewGuid();
            // The N format writes the token as 32 hex digits without hyphens, so each token yields
            // its own file name.
            var fileName = $"DeactivationReceipt-{token:N}.txt";

            // Only the path is built here; the file itself is not created, so Save throws until
            // something writes it.
            return new DeactivationReceiptFile(Path.Combine(EnsureRootPath(), fileName), token);
        }

        private static string EnsureRootPath()
        {
            string root = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Orion\Licensing");

            // CreateDirectory also creates any missing parent folders below CommonApplicationData.
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }

            return root;
        }

        public Guid Save(DeactivationReceiptFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            // Id reuses the file's token, so the value Save returns is the key FindOne expects.
            var data = new DeactivationReceiptData
                {
                    Id = file.Token,
                    Data = file.ReadAllText(),
                    CreatedOnUtc = SystemTime.Now.ToUniversalTime()
                };

            Save(data);

            return data.Id;
        }

        private static void Save(DeactivationReceiptData data)
        {
            const string sql = @"
INSERT INTO [dbo].[Licensing_DeactivationReceipts]
           ([Id]
           ,[Data]
           ,[CreatedOnUtc])
     VALUES
           (@id
           ,@data
           ,@createdOn)";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@id", data.Id);
                // Data is typed NVarChar explicitly, while the other two parameters take their SQL
                // types from their values.
                cmd.Parameters.Add("@data", SqlDbType.NVarChar).Value = data.Data;
                cmd.Parameters.AddWithValue("@createdOn", data.CreatedOnUtc);                

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public DeactivationReceiptData FindOne(Guid receiptToken)
        {
            const string sql = @"
SELECT [Id]
      ,[Data]
      ,[CreatedOnUtc]
  FROM [dbo].[Licensing_DeactivationReceipts]
 WHERE [Id] = @id";

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@id", receiptToken);

                using (var rdr = SqlHelper.ExecuteReader(cmd))
                {
                    // No matching row yields null; otherwise only the first row is read.
                    if (!rdr.Read())
                    {
                        return null;
                    }

                    return ReadOne(rdr);
                }
            }
        }

        private static DeactivationReceiptData ReadOne(IDataRecord reader)
        {
            var id = (Guid)reader["Id"];
            // Convert.ToString turns a NULL Data column (DBNull) into an empty string instead of
            // throwing.
            var data = Convert.ToString(reader["Data"]);            
            var timestamp = Convert.ToDateTime(reader["CreatedOnUtc"]);

            return new DeactivationReceiptData
                {
                    Id = id,
                    Data = data,
                    CreatedOnUtc = timestamp
                };
        }
    }
}
