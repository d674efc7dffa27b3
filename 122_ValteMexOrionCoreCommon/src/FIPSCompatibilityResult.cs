/*
 * Carries one module's FIPS compatibility outcome as a read-only value. Both constructors end in
 * the five-argument one, which turns null strings into empty strings and a null object list into
 * an empty list.
 */
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    public struct FIPSCompatibilityResult
    {
        public string ModuleName { get; private set; }
        public FIPSCompatibilityCheckEnum Result { get; private set; }
        public string URLWithMoreDetails { get; private set; }
        public string Description { get; private set; }

        public IEnumerable<FIPSIncompatibleObject> IncompatibleObjects { get; private set; }

        public FIPSCompatibilityResult(string moduleName, FIPSCompatibilityCheckEnum result, string moreDetails, string description) :
            this(moduleName, result, moreDetails, description, null)
        {
        }

        /// <summary>
        /// The ': this()' call zero-fills the struct first so the auto-properties may be assigned
        /// here; a default(FIPSCompatibilityResult) skips this constructor and leaves all strings
        /// and the list null.
        /// </summary>
        public FIPSCompatibilityResult(string moduleName, FIPSCompatibilityCheckEnum result, string moreDetails, string description, IEnumerable<FIPSIncompatibleObject> incompatibleObjects)
            : this()
        {
            ModuleName = moduleName ?? "";
            Result = result;
            URLWithMoreDetails = moreDetails ?? "";
            Description = description ?? "";
            IncompatibleObjects = incompatibleObjects ?? new List<FIPSIncompatibleObject>();
        }
    }
}
