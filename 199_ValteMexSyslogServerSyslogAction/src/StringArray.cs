/*
 * Same pattern for strings: a COM-visible list replaced whole by Set or, from .NET only, by
 * SetTypedArray, then accessed by index.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [Guid("D1D3E8E0-AF65-406B-94F2-8EDB0892EC47")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IStringArray))]
    public class StringArray : IStringArray
    {
        private List<string> strings;

        public void Set(dynamic array)
        {
            // Both setters copy the elements into a new list, so later edits to the source array
            // are not seen; indexes outside the list throw ArgumentOutOfRangeException.
            this.strings = new List<string>(array);
        }

        //Typed version for .Net Invocation
        [ComVisible(false)]
        public void SetTypedArray(string[] array)
        {
            this.strings = new List<string>(array);
        }

        public string this[int index]
        {
            get { return this.strings[index]; }
            set { this.strings[index] = value; }
        }
    }
}
