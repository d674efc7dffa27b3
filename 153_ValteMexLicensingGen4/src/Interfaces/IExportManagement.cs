/*
 * Export and import of licenses through XML. StartExport returns a Guid or null, and
 * ContinueExport, CompleteExport and RollbackExport each take an id; import starts from an
 * XmlDocument and finishes with an ExportCode, reporting a remaining count.
 */
using ValteMex.Licensing.Gen4.Models;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IExportManagement
    {
        Guid? StartExport(string appName, int? licenseVersion = null, Func<LicenseType, bool> typeFn = null);
        XmlDocument ContinueExport(Guid id);
        List<Guid> StartImport(XmlDocument doc);
        ExportCode CompleteExport(Guid id);
        List<ILicenseDetail> CompleteImport(ExportCode code, out int remain);
        bool RollbackExport(Guid? id, bool fullCleanup);
    }
}
