/*
 * COM-visible list of short values, filled whole by Set from a late-bound argument or by
 * SetTypedArray from a short[], then read and written by index.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [Guid("1FF55F89-F853-4DAC-AFCE-FB6B9A558F36")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IShortIntArray))]
    public class ShortIntArray : IShortIntArray
    {
        /// <summary>
        /// Null until Set or SetTypedArray runs, so the indexer throws NullReferenceException
        /// before then.
        /// </summary>
        private List<short> shorts;

        public void Set(dynamic array)
        {
            this.shorts = new List<short>(array);
        }

        //Typed version for .Net Invocation
        public void SetTypedArray(short[] array)
        {
            this.shorts = new List<short>(array);
        }

        public short this[int index]
        {
            get { return this.shorts[index]; }
            set { this.shorts[index] = value; }
        }
    }
}
