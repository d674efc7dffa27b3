SELECT COALESCE((SELECT [Value] FROM [dbo].[dbm_DatabaseProperties] WHERE [Key] = @key), @defaultValue)
