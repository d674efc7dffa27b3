/*
 * Abstracts fetching one culture's resource entries as a non-generic enumerable of entries.
 */
using System.Collections;
using System.Globalization;

namespace ValteMex.Orion.Web.I18n
{
  public interface IResourceManager
  {
    IEnumerable GetResourceSet(CultureInfo cultureInfo, bool createIfNotExists, bool tryParents);
  }
}
