UPDATE [dbo].[dbm_DatabaseProperties] SET [Value] = @value WHERE [Key] = @key
IF @@ROWCOUNT = 0
    INSERT INTO [dbo].[dbm_DatabaseProperties] ([Key], [Value]) VALUES (@key, @value)
