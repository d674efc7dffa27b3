using System.Collections;
using System.Collections.Generic;
using ValteMex.Data.SQL;
using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    /// <summary>
    /// Lookup of diagnostic categories: all category names, or the category of one test id.
    /// </summary>
    public interface ICategoryRepository
    {
        IEnumerable<string> List();

        string GetTestCategory(string testId);
    }
}
