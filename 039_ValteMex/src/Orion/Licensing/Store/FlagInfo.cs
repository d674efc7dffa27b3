/*
 * Describes a database marker as three SQL scripts: CheckSql yields a non-null first value when
 * the marker exists, CreateSql creates it and RemoveSql drops it. DefaultFlags holds two markers,
 * an extended property set to a new GUID and a stored procedure that only selects 1, and
 * ValidateRepository checks and creates them in this order.
 */
namespace ValteMex.Orion.Licensing.Store
{
    public class FlagInfo
    {
        public string Id;
        public string CheckSql;
        public string CreateSql;
        public string RemoveSql;

        public static readonly FlagInfo[] DefaultFlags = new []
        {
            new FlagInfo
            {
                Id = "SA",
                CreateSql = @"DECLARE @newid uniqueidentifier; SET @newid = newid(); EXEC sys.sp_addextendedproperty @name = N'sw_storageAdapter', @value = @newid",
                CheckSql  = "SELECT TOP 1 value FROM sys.fn_listextendedproperty(N'sw_storageAdapter', default, default, default, default, default, default)",
                RemoveSql = "EXEC sys.sp_dropextendedproperty @name = N'sw_storageAdapter'"
            },
            new FlagInfo
            {
                Id = "CD",
                CreateSql = @"CREATE PROCEDURE [dbo].[swsp_CheckData] AS BEGIN SET NOCOUNT ON; declare @err int; select 1; select @err = @@error; if @err <> 0 return @err; END",
                CheckSql = "SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[swsp_CheckData]') AND OBJECTPROPERTY(id,N'IsProcedure') = 1",
                RemoveSql = "DROP PROCEDURE [dbo].[swsp_CheckData]"
            }
        };
    }
}
