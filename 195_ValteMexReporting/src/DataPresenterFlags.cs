using System;

namespace ValteMex.Reporting
{
    /// <summary>
    /// Bits of <see cref="IDataPresenter.RenderOrder"/>. DataOrder marks a data presenter and is
    /// left out when orders are compared; what remains is the presenter's stage. Stages up to
    /// DataExport (text formats, 0x70070000) change exported values; later ones (icons 0x70200000,
    /// links 0x72000000) only decorate the page.
    /// </summary>
    public static class DataPresenterFlags
    {
        public const Int32 DataOrder = 0x70000000;
        public const Int32 DataExport = 0x00100000;
    }
}
