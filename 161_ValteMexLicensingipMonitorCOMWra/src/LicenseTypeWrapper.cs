using System;
using System.Runtime.InteropServices;

namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// existing license types
    /// </summary>
    [ComVisible(true), 
    Guid("B8AE44DA-639D-491d-9E57-3701882470B0")
    ]
    public enum LicenseTypeWrapper : byte
    {
        /// <summary>
        /// Represent evaluation licsense
        /// </summary>
        Evaluation, 

        /// <summary>
        /// Evaluation extension license type
        /// </summary>
        EvalExtension, 

        /// <summary>
        /// represents free tool
        /// </summary>
        FreeTool = 3,

        /// <summary>
        /// Commercial
        /// </summary>
        Commercial, 

        /// <summary>
        /// Beta license type
        /// </summary>
        Beta = 6,


        /// <summary>
        /// CommercialVolume
        /// </summary>
        VolumeCommercial = 7,

        /// <summary>
        /// MSP Licence type
        /// </summary>
        MSP = 8
    }
}
