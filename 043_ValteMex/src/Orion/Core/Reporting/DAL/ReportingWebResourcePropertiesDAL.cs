/*
 * Builds DataTable-backed readers shaped like resource rows and resource property rows, filling
 * them from report layouts held in SessionCache. A negative fake resource id packs a cache key
 * into its upper bits and a cell index into its lower 11 bits. Both readers decode the id and take
 * the first cache entry whose ResourceDalKey matches. They then flatten every section's columns'
 * cells in order, pick the cell at the index, and read the configuration that cell references. Any
 * miss along the way yields an empty reader with the column layout intact.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Reporting.Models.WebResource;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;

namespace ValteMex.Orion.Core.Reporting.DAL;

public static class ReportingWebResourcePropertiesDAL
{
    private static Log _log = new Log();

    public static int CacheKeyFromFakeResourceId(int id)
    {
        // Drops the low 11 bits of the magnitude, for example -6149 gives 6149 >> 11 = 3; Math.Abs
        // throws OverflowException for int.MinValue.
        return Math.Abs(id) >> 11;
    }

    public static int CreateCacheKey(int high, int low)
    {
        // Packs and negates the two parts, for example high 3 and low 5 give -(6144 + 5) = -6149;
        // it round-trips only while low stays between 0 and 2047.
        return 0 - ((high << 11) + low);
    }

    private static int ResourceKeyToCellOffset(int id)
    {
        // Keeps the low 11 bits (0 to 2047), for example 6149 & 0x7FF = 5, used as a zero-based
        // cell index.
        return Math.Abs(id) & 0x7FF;
    }

    public static IDataReader GetRecordsByResourceID(int resourceID)
    {
        DataTable dataTable = new DataTable();
        dataTable.Columns.AddRange(new DataColumn[3]
        {
            new DataColumn("ResourceID", typeof(int)),
            new DataColumn("PropertyName", typeof(string)),
            new DataColumn("PropertyValue", typeof(string))
        });
        int id = CacheKeyFromFakeResourceId(resourceID);
        // Only the first cache entry with a matching ResourceDalKey is used.
        if (SessionCache.Instance.Where((SessionCache.CacheEntry x) => x.ResourceDalKey == id).FirstOrDefault() is { } cacheEntry)
        {
            var configMap = cacheEntry.Config;
            var obj = configMap.Sections;

           var sectionColumns = (from x in obj ?? Enumerable.Empty<Section>()
		        let columns = x.Columns
		        select columns ?? Enumerable.Empty<SectionColumn>()).SelectMany(x => x);

            // The index counts cells across all sections and columns in layout order; null
            // section, column or cell lists count as empty, and too few cells means no rows.
            if ((from x in sectionColumns
		        let cells = x.Cells
		        select cells ?? Enumerable.Empty<SectionCell>()).SelectMany(x => x).Skip(ResourceKeyToCellOffset(resourceID)).FirstOrDefault() is { } sectionCell)
            {
                var objList = configMap.Configs;
            
                // Only a WebResourceConfiguration yields rows; a config of any other type, or no
                // match on RefId, leaves the table empty.
                if (Enumerable.Where((objList) ?? Enumerable.Empty<ConfigurationData>(), (ConfigurationData x) => x.RefId == sectionCell.ConfigId).FirstOrDefault() is WebResourceConfiguration webResourceConfiguration)
                {
                    foreach (ContextValue setting in webResourceConfiguration.Settings)
                    {
                        // One row per setting, each carrying the caller's original negative id.
                        dataTable.Rows.Add(resourceID, setting.Name, setting.Value);
                    }
                }
            }
        }
        return dataTable.CreateDataReader();
    }

    public static IDataReader GetResourceRecord(int resourceID)
    {
        DataTable dataTable = new DataTable();
        dataTable.Columns.AddRange(new DataColumn[]
        {
            new DataColumn("ResourceID", typeof(int)),
            new DataColumn("ViewID", typeof(int)),
            new DataColumn("ViewColumn", typeof(short)),
            new DataColumn("Position", typeof(short)),
            new DataColumn("ResourceName", typeof(string)),
            new DataColumn("ResourceFile", typeof(string)),
            new DataColumn("ResourceTitle", typeof(string)),
            new DataColumn("ResourceSubTitle", typeof(string))
        });
        int id = CacheKeyFromFakeResourceId(resourceID);
        if (SessionCache.Instance.Where((SessionCache.CacheEntry x) => x.ResourceDalKey == id).FirstOrDefault() is { } sessionCache)
        {
            var config = sessionCache.Config;
            var obj = config.Sections;
            var sectionColumn = (from x in obj ?? Enumerable.Empty<Section>()
                          let columns = x.Columns
                          select columns ?? Enumerable.Empty<SectionColumn>()).SelectMany(x => x);

            if ((from x in sectionColumn
                                let cells = x.Cells
                                select cells ?? Enumerable.Empty<SectionCell>()).SelectMany(x => x).Skip(ResourceKeyToCellOffset(resourceID)).FirstOrDefault() is { } sectionCell)
            {
                var configData = config.Configs;
                if (Enumerable.Where((configData) ?? Enumerable.Empty<ConfigurationData>(), delegate (ConfigurationData x)
			    {

				    if (x != null)
				    {
					    return x.RefId == sectionCell.ConfigId;
				    }
				    return false;
			    }).FirstOrDefault() is WebResourceConfiguration webResourceConfiguration)
                {
                    // ViewID gets the decoded cache key, ViewColumn and Position are fixed at 1,
                    // and Title fills both ResourceName and ResourceTitle.
                    dataTable.Rows.Add(resourceID, id, 1, 1, webResourceConfiguration.Title, webResourceConfiguration.ResourceFile, webResourceConfiguration.Title, webResourceConfiguration.SubTitle);
                }
            }
        }
        return dataTable.CreateDataReader();
    }
}
