using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ValteMex.PelvaRen.WebAccess.Core;
using Xunit;

namespace WebAccess.Tests
{
    // The system database is made from the part's Database/System.sql for each test.
    public class AppCoreTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webaccess-" + Guid.NewGuid());
        private readonly string systemDb;

        public AppCoreTests()
        {
            Directory.CreateDirectory(folder);
            systemDb = Path.Combine(folder, "System.db");
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.sql"));
            using (var connection = new SQLiteConnection("data source=" + systemDb))
            {
                connection.Open();
                new SQLiteCommand(schema, connection).ExecuteNonQuery();
                // An administrator exists in every installed system database.
                new SQLiteCommand("INSERT INTO [User] (UID, UGID, Name) VALUES (1, 1, 'admin')", connection).ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private app_Core CreateCore() => new app_Core(Path.Combine(folder, "Event.db"), systemDb, folder);

        private static string Sha1Hex(string text)
        {
            var sb = new StringBuilder();
            foreach (byte b in new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(text)))
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        [Fact]
        public void UsersAndSettingsAreKeptInTheSystemDatabase()
        {
            app_Core core = CreateCore();

            Assert.Equal(0u, core.WriteSetting("RowsPerPage", "50"));
            Assert.Equal(0u, core.WriteSetting("RowsPerPage", "100"));
            string value = null;
            Assert.Equal(0u, core.ReadSetting("RowsPerPage", ref value, "25"));
            Assert.Equal("100", value);
            Assert.Equal(0u, core.ReadSetting("Missing", ref value, "25"));
            Assert.Equal("25", value);

            var operatorUser = new user { Name = "operator", Password = "Str0ng!Pass", UGID = 2 };
            Assert.Equal(0u, core.AddUser(ref operatorUser));
            Assert.Equal(2u, operatorUser.UID);

            uint uid = 0;
            Assert.True(core.AuthUser("OPERATOR", Sha1Hex("Str0ng!Pass"), ref uid));
            Assert.Equal(2u, uid);
            Assert.False(core.AuthUser("operator", Sha1Hex("wrong"), ref uid));

            DataTable users = null, groups = null;
            Assert.Equal(0u, core.GetUsers(ref users));
            Assert.Equal(2, users.Rows.Count);
            Assert.Equal(0u, core.GetUserGroups(ref groups));
            Assert.Equal(2, groups.Rows.Count);

            Assert.Equal(0u, core.DeleteUser(2));
            Assert.Equal(0u, core.GetUsers(ref users));
            Assert.Equal(1, users.Rows.Count);
        }

        [Fact]
        public void WeakPasswordAndDuplicateNameAreRefused()
        {
            app_Core core = CreateCore();
            core.ClearErrors();

            var weak = new user { Name = "viewer", Password = "short", UGID = 2 };
            Assert.Equal(1u, core.AddUser(ref weak));
            var duplicate = new user { Name = "Admin", Password = "Str0ng!Pass", UGID = 2 };
            Assert.Equal(1u, core.AddUser(ref duplicate));

            string errors = core.FormatError();
            Assert.Contains("48: Password policy requirements:", errors);
            Assert.Contains("49: Cannot add user.  User name already exists. (28)", errors);
        }

        // The directory address comes from the AD_URL setting, here 127.0.0.1, where no directory answers.
        [Fact]
        public void DirectorySignInFailsWhereNoDirectoryAnswers()
        {
            app_Core core = CreateCore();
            core.WriteSetting("AD_URL", "127.0.0.1");
            core.ClearErrors();

            uint uid = 0;
            Assert.False(core.ADAuthenticate("DOMAIN\\operator", "secret", ref uid));
            Assert.StartsWith("51: Authentication Failed.  Incorrect user name or password.", core.FormatError());
        }

        // Without its system database file the core stays uninitialized.
        [Fact]
        public void SignInIsRefusedWithoutTheSystemDatabase()
        {
            var core = new app_Core(Path.Combine(folder, "Event.db"), Path.Combine(folder, "Missing.db"), folder);

            uint uid = 0;
            Assert.False(core.AuthUser("admin", Sha1Hex("Str0ng!Pass"), ref uid));
        }

        // A user table without any user, e.g. after the administrator was deleted.
        [Fact]
        public void FirstUserInAnEmptyTableGetsUidOne()
        {
            using (var connection = new SQLiteConnection("data source=" + systemDb))
            {
                connection.Open();
                new SQLiteCommand("DELETE FROM [User]", connection).ExecuteNonQuery();
            }
            app_Core core = CreateCore();

            var first = new user { Name = "operator", Password = "Str0ng!Pass", UGID = 2 };
            Assert.Equal(0u, core.AddUser(ref first));
            Assert.Equal(1u, first.UID);
        }

        // With AD_Groups set, a user name given without a DOMAIN\ prefix.
        [Fact]
        public void DirectorySignInWithGroupsAndNoDomainFailsWhereNoDirectoryAnswers()
        {
            app_Core core = CreateCore();
            core.WriteSetting("AD_URL", "127.0.0.1");
            core.WriteSetting("AD_Groups", "Operators");
            core.ClearErrors();

            uint uid = 0;
            Assert.False(core.ADAuthenticate("operator", "secret", ref uid));
            Assert.StartsWith("51: Authentication Failed.  Incorrect user name or password.", core.FormatError());
        }

        [Fact]
        public void DatabaseErrorsGoOnTheErrorStack()
        {
            using (var connection = new SQLiteConnection("data source=" + systemDb))
            {
                connection.Open();
                new SQLiteCommand("DROP TABLE [WebSettings]", connection).ExecuteNonQuery();
            }
            app_Core core = CreateCore();
            core.ClearErrors();

            string value = null;
            Assert.Equal(1u, core.ReadSetting("RowsPerPage", ref value, "25"));
            Assert.Equal("25", value);
            Assert.StartsWith("4: System database general exception. (28)", core.FormatError());
        }
    }
}
