-- Schema of the job scheduling service's results store (SQLite), as DAL/JobResultsDAL.cs reads and writes it:
-- one row for each result the job engine reports for a scheduled job.
CREATE TABLE JobResults (
    JobId UNIQUEIDENTIFIER NOT NULL,
    CreationDate DATETIME NOT NULL,
    Result BLOB NULL
);
GO
