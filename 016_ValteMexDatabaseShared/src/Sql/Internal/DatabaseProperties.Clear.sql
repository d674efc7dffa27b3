DELETE FROM [dbo].[dbm_DatabaseProperties]
