CREATE TABLE [dbo].[dbm_DatabaseProperties] (
    [Key] NVARCHAR(255) NOT NULL PRIMARY KEY,
    [Value] NVARCHAR(MAX) NULL
)
