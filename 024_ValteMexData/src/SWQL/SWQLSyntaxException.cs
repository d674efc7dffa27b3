/*
 * Exception for SWQL syntax errors that can carry the line and position where parsing failed, and
 * keeps both values across binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.SWQL
{
    [Serializable]
    public class SWQLSyntaxException : ApplicationException
    {
        /// <summary>
        /// A value of -1 means the position is unknown; only the four-argument constructor sets a
        /// real line and position.
        /// </summary>
        private readonly int _line = -1;
        private readonly int _pos = -1;

        public SWQLSyntaxException() { }
        public SWQLSyntaxException(string msg) : base(msg) { }
        public SWQLSyntaxException(string message, Exception innerException) : base(message, innerException){}
        public SWQLSyntaxException(string msg, int line, int pos, Exception innerException)
            : base(msg, innerException)
        {
            _line = line;
            _pos = pos;
        }
        /// <summary>
        /// Reads back the "Line" and "Pos" entries written by GetObjectData, so the key names must
        /// stay the same in both methods.
        /// </summary>
        protected SWQLSyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _line = info.GetInt32("Line");
            _pos = info.GetInt32("Pos");
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Line", _line);
            info.AddValue("Pos", _pos);
            base.GetObjectData(info, context);
        }
        public int Line{ get { return _line;} }
        public int Pos { get { return _pos; } }
    }
}
