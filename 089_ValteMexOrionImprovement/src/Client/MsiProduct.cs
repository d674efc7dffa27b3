using System;

namespace ValteMex.OrionImprovement.Client
{
    /// <summary>
    /// Windows Installer data of an installed program and the patches applied to it.
    /// </summary>
    public class MsiProduct
    {
        public string ProductCode { get; set; }
        public string PackageCode { get; set; }
        public string ProductId { get; set; }
        public Version Version { get; set; }
        public string UpgradeCode { get; set; }
        public MsiPatch[] Patches { get; set; }

        public override string ToString()
        {
            var patchesText = string.Join("", Array.ConvertAll(Patches ?? new MsiPatch[0], patch => "\r\n\t\t" + patch));
            return string.Format("ProductCode: {0}, PackageCode: {1}, ProductId: {2}, Version: {3}, UpgradeCode: {4}, Patches: {5}", ProductCode, PackageCode, ProductId, Version, UpgradeCode, patchesText);
        }
    }
}
