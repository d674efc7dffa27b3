/*
 * Assigns diagnostic tests to categories by class-name prefix and lists the category names. Both
 * methods pass category keys through the translator, so callers only see translated text.
 */
namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Administration.Contract.Installer.i18n;

    public class CategoryRepository : ICategoryRepository
    {
        private const string DefaultCategory = "Orion";

        /// <summary>
        /// Maps each category key to class-name prefixes. Orion has no prefixes, so a name can only
        /// land there as DefaultCategory.
        /// </summary>
        private static readonly Dictionary<string, string[]> classCategories = new Dictionary<string, string[]>
        {
            { "Database", new[] { "DatabaseConnectionDiagnosticSuite" } },
            { "System", new[] { "WMIDiagnosticSuite", "HostNameDiagnosticSuite", "NetworkPortDiagnosticSuite",
                "LocalSystemDiagnosticSuite", "DiskSpaceDiagnosticSuite", "WindowsUpdatesDiagnosticSuite",
                "LocalesDiagnosticSuite", "CRLDiagnosticSuite"
                }
            },
            { "Orion", new string[0] }
        };

        private readonly ITranslator translator;

        public CategoryRepository(ITranslator translator)
        {
            this.translator = translator;
        }

        public IEnumerable<string> List()
        {
            // Keys are sorted before translation, so the order follows the untranslated keys.
            var translated = classCategories.Keys.OrderBy(k => k).Select(k => this.translator.Translate(k)).ToList();
            return translated;
        }

        public string GetTestCategory(string testId)
        {
            // The first category with a prefix that the given name starts with wins; for example,
            // a name starting with DiskSpaceDiagnosticSuite gives System. With no match the Key is
            // null, and the name falls back to Orion.
            var category = classCategories.FirstOrDefault(kvp => kvp.Value.Any(testId.StartsWith)).Key;
            return this.translator.Translate(category ?? DefaultCategory);
        }
    }
}
