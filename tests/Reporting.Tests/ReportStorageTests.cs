using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using ValteMex.Orion.Core.Reporting.DAL;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Charts;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;
using Xunit;

namespace Reporting.Tests
{
    public class ReportStorageTests
    {
        /// <summary>
        /// The web console's part (the website is not in the tree): a request of a signed-in user with its ASP.NET session.
        /// </summary>
        private static void SignedInRequest(string user)
        {
            var context = new HttpContext(new HttpRequest("", "http://localhost/Orion/Reports/Add/Default.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.User = new GenericPrincipal(new GenericIdentity(user), new string[0]);
            HttpContext.Current = context;
        }

        [Fact]
        public void ReportDefinitionIsSavedInTheSessionAndLoadedBackAsTheUsersDraft()
        {
            var source = new DataSource { RefId = Guid.NewGuid(), Name = "Nodes", Type = DataSourceType.CustomSQL, CommandText = "SELECT Caption FROM Nodes" };
            var table = new TableConfiguration { RefId = Guid.NewGuid(), DisplayTitle = "Nodes", Columns = new[] { new TableColumn { RefId = Guid.NewGuid(), DisplayName = "Caption" } } };
            var report = new Report { Name = "Inventory", DataSources = new[] { source }, Configs = new ConfigurationData[] { table, new ChartConfiguration { RefId = Guid.NewGuid(), DisplayTitle = "Availability" } } };

            // The report's definition as the reports table keeps it, read back as the report editor reads it.
            var definition = Loader.Serialize(report);
            var read = Loader.Deserialize(definition);

            // Custom SQL takes no advanced filters, so the source read back is signed by this process.
            Assert.True(read.DataSources.Single().IsDataSourceSignatureValid());
            Assert.Equal("SELECT Caption FROM Nodes", read.DataSources[0].CommandText);
            Assert.Equal("Caption", Assert.IsType<TableConfiguration>(read.Configs[0]).Columns.Single().DisplayName);
            Assert.Equal("Availability", Assert.IsType<ChartConfiguration>(read.Configs[1]).DisplayTitle);

            try
            {
                // Without a session there is nowhere to keep it.
                HttpContext.Current = null;
                Assert.Equal("No session exists to store this report", Assert.Throws<NotSupportedException>(() => ReportStorage.Instance.SetReport(read)).Message);

                SignedInRequest("admin");
                Guid id = ReportStorage.Instance.SetReport(read);
                Assert.Same(read, ReportStorage.Instance.GetReport(id));
                Assert.Equal(id, DraftCache.GetCurrentUserDraft().ReportId);
                Assert.True(DraftCache.DraftExists());

                ReportStorage.Instance.Discard(id);
                Assert.Null(ReportStorage.Instance.GetReport(id, setDraft: false));
                // The draft is kept but no longer counts once its report has left the session.
                Assert.False(DraftCache.DraftExists());
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void ReportUpdatedUnderNoIdIsStoredInTheSession()
        {
            var report = new Report { Name = "Inventory" };
            try
            {
                SignedInRequest("admin");
                SessionCache.Instance.Update(Guid.Empty, report);

                Assert.Same(report, SessionCache.Instance.Where(e => e.Config == report).Single().Config);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
