/*
 * Describes one module by name, display name, version and stage;
 * ProductsNotFoundInProductCatalogException shows DisplayName and falls back to ModuleName when
 * DisplayName is empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
    public class OrionModule
    {
        public string ModuleName { get; set; }
        public string DisplayName { get; set; }
        public Version Version { get; set; }
        public ProductStage Stage { get; set; }
        public int StageNumber { get; set; }
    }
}
