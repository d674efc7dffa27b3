/*
 * Declares P/Invoke entry points into msi.dll that enumerate installed products and components,
 * read product properties and locate component paths, plus property names for those reads.
 */
using System.Text;

namespace ValteMex.Licensing.Gen4.Utils
{
    using System.Runtime.InteropServices;

    internal static class MsiNative
    {
        //
        // see http://msdn.microsoft.com/en-us/library/aa370130(v=VS.85).aspx
        // for a pretty good describe of how the low-level MSI interfaces work
        //

        #region private DLL name reference to MSI DLL
        private const string msiDll = "msi.dll";
        #endregion MSI DLL name reference to msi.dll

        #region Public Contants contants

        /// <summary>
        /// Property names passed as szProperty to MsiGetProductInfo.
        /// </summary>
        public const string INSTALLPROPERTY_PUBLISHER = "Publisher";
        public const string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
        public const string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";

        #endregion Public Contants

        #region wrapped api interop signatures
        /// <summary>
        /// Call with index 0, 1, 2 and so on until ERROR_NO_MORE_ITEMS; the buffer needs room for
        /// 39 characters, a GUID string plus terminator.
        /// </summary>
        [DllImport(msiDll, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

        /// <summary>
        /// pcchValueBuf counts characters: on input the buffer capacity, on output the value
        /// length. On ERROR_MORE_DATA, grow the buffer to that length plus one and call again.
        /// </summary>
        [DllImport(msiDll, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref int pcchValueBuf);

        [DllImport(msiDll, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int MsiEnumComponents(int iComponentIndex, StringBuilder lpComponentBuf);

        /// <summary>
        /// Returns an INSTALLSTATE value rather than an error code; pcchValueBuf works as in
        /// MsiGetProductInfo.
        /// </summary>
        [DllImport(msiDll, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int MsiGetComponentPath(string szProduct, string szComponent, StringBuilder lpPathBuf, ref int pcchValueBuf);

        [DllImport(msiDll, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int MsiLocateComponent(string szComponent, StringBuilder lpPathBuf, ref int pcchBuf);
        #endregion
    }
}
