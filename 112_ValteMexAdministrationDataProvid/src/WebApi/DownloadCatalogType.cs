/*
 * Lists three catalog download modes: normal download, forced download, and none.
 */
namespace ValteMex.Administration.DataProviders.WebApi
{
    public enum DownloadCatalogType
    {
        Download,
        ForceDownload,
        NoDownload
    }
}
