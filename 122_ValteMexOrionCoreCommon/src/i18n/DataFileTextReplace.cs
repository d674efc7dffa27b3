using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ValteMex.Orion.Core.Common.i18n
{
    // This code is meant to support both LF and CRLF line endings anywhere in the source file.

    public interface IDataFileTextPoint
    {
        /// 1-based
        int AtLine { get; }

        /// 1-based.  symbol from the current line is AT this position, replacement begins AT this position of line (AtLine).
        int AtLinePos { get; }

        /// value that will appear in at line:linepos of destination text
        string ReplaceWith { get; }

        // >= 0 - position within content at which the item stops; output resumes after it.
        // < 0 means more input is needed.
        int ItemStopsAt(string content);
    }

    /// <summary>
    /// Copies text from input to output, swapping each registered point's span for its ReplaceWith
    /// text. Line endings pass through unchanged, whether LF or CRLF.
    /// </summary>
    public class DataFileTextReplace
    {
        readonly List<IDataFileTextPoint> _points;
        public DataFileTextReplace()
        {
            _points = new List<IDataFileTextPoint>();
        }
        public void AddReplacePoint(IDataFileTextPoint point)
        {
            _points.Add(point);
        }
        public void ClearReplacePoints()
        {
            _points.Clear();
        }

        public enum LineEnding { EOF, LF, CRLF };
        public class Line
        {
            public string Content;
            public LineEnding Ending;
            public Line(string content, LineEnding ending) { Content = content; Ending = ending; }
        }

        Line _currentLine;
        int _lineNumber;            // line we are on in _currentLine
        int _linePos;               // char pos we are on in _currentLine

        /// <summary>
        /// Null means the current line has not been copied to an array yet or has been advanced
        /// past; several methods test this to know whether a partial line is pending.
        /// </summary>
        char[] _lineCharacters;     // char[] copy of _currentLine.Content for referral-performance
        /// <summary>
        /// input the text from textIn, replace for each item when line# and linepos# are reached, and send formatted output to textOut
        /// </summary>
        /// <param name="textIn"></param>
        /// <param name="textOut"></param>
        public void Parse(TextReader textIn, TextWriter textOut)
        {
            var accumulator = new StringBuilder();
            this._currentLine = null;
            this._lineNumber = 0;
            this._linePos = 0;
            this._lineCharacters = null;
            using (var read = ReadLines(textIn).GetEnumerator())
            {
                // Points are processed in file order because the reader only moves forward; two
                // points on one line must not overlap, or positions go negative.
                foreach (var point in _points.OrderBy(x => x.AtLine).ThenBy(x => x.AtLinePos))
                {
                    TransferUntil(read, point, textOut);                    // advance line to point.AtLine
                    // Only copies the line when TransferUntil just arrived here; when the point is
                    // on the same line as the previous one, the array from LocateEndOfPoint is
                    // kept.
                    _lineCharacters = _lineCharacters ?? _currentLine.Content.ToArray();
                    // fast forward the output to point.AtLinePos
                    if (_linePos < point.AtLinePos)
                    {
                        // Writes the unchanged characters before the point, e.g. _linePos 1 and
                        // AtLinePos 5 writes the four characters at indices 0 to 3.
                        textOut.Write(_lineCharacters, _linePos - 1, point.AtLinePos - _linePos); 
                        _linePos = point.AtLinePos;
                    }
                    //1-based -> 0-based: (point.AtLinePos - 1)
                    accumulator.Append(_lineCharacters, point.AtLinePos - 1, _lineCharacters.Length - point.AtLinePos + 1);
                    // Accumulator holds the rest of the line from the point onward, plus later
                    // lines when the item spans several lines, so ItemStopsAt sees the whole
                    // candidate text.
                    var nlinepos = LocateEndOfPoint(read, point, accumulator);
                    accumulator.Length = 0; // empty accumulator
                    if (nlinepos < 0)
                    {
                        throw new InvalidOperationException(string.Format("Insufficient lines ({0}). String at {1}, {2} did not see end demarcation before EOF.", _lineNumber, point.AtLine, point.AtLinePos));
                    }
                    // Output resumes after the item on the line where it ended, which may be a
                    // later line than point.AtLine.
                    _linePos = nlinepos;
                    textOut.Write(point.ReplaceWith);
                }
                TransferRemaining(read, textOut);
            }
        }

        public static IEnumerable<Line> ReadLines(TextReader reader)
        {
            var currentLine = new StringBuilder();
            var lastIsCr = false;
            int nread;

            // Read returns -1 at end of input; a zero char would also stop reading here.
            while ((nread = reader.Read()) > 0)
            {
                var ch = (char)nread;
                if (ch == '\n')
                {
                    yield return new Line(currentLine.ToString(), lastIsCr? LineEnding.CRLF : LineEnding.LF);
                    lastIsCr = false;
                    currentLine.Length = 0;
                }
                else
                {
                    // A CR is held back one character: if LF follows, the pair becomes a CRLF
                    // ending; otherwise the CR is put back into the content.
                    if (lastIsCr)
                        currentLine.Append('\r');   // \r isn't always followed by \n
                    if (ch != '\r')
                        currentLine.Append(ch);     // we don't append \r if it is followed by a \n

                    lastIsCr = ch == '\r';
                }
            }
            // A final line with no LF is returned with EOF ending; an input ending in LF yields no
            // trailing empty line.
            if (currentLine.Length > 0)
            {
                if (lastIsCr)
                    currentLine.Append('\r');       // if the last char is \r then no line feed, treat as simply a character
                yield return new Line(currentLine.ToString(), LineEnding.EOF);
            }
        }

        /// <summary>
        /// looks within lineFeed for the end of the point declared by point.
        /// </summary>
        /// <param name="lineFeed"></param>
        /// <param name="point"></param>
        /// <param name="accumulator"></param>
        /// <returns>1-based linepos of the character after the end of the string</returns>
        int LocateEndOfPoint(IEnumerator<Line> lineFeed, IDataFileTextPoint point, StringBuilder accumulator)
        {
            int lookTo;
            // Each failed probe appends the line ending and the next line, so the item can span
            // lines; -1 means input ran out first.
            while ((lookTo = point.ItemStopsAt(accumulator.ToString())) < 0)
            {
                TransferLineFeed(accumulator);
                if (!AdvanceLine(lineFeed)) return -1;
                accumulator.Append(_currentLine.Content);
            }

            // lookTo indexes the whole accumulated text; the characters after it all lie on the
            // current line. Example: an accumulator of 12, lookTo 9 and a 7-char line give
            // consumed 3 and resume position 5.
            var consumed = accumulator.Length - lookTo;
            _lineCharacters = _currentLine.Content.ToArray();
            return _currentLine.Content.Length - consumed + 1; // +1 for 1-based
        }

        /// <summary>
        /// assumes the current line is at point.AtLine, this advances lineFeed so that it's current
        /// </summary>
        /// <param name="textOut"></param>
        void TransferUntil(IEnumerator<Line> lineFeed, IDataFileTextPoint point, TextWriter textOut)
        {
            // A partial line is pending only after a previous point; if it is on the target line,
            // nothing is written and the line is not ended.
            if (_lineCharacters != null)
            {
                if (_lineNumber == point.AtLine)
                    return;

                // if we are on a line that has content, send the rest along
                if (_linePos <= _lineCharacters.Length)
                    textOut.Write(_lineCharacters, _linePos - 1, _lineCharacters.Length - _linePos + 1);
                TransferLineFeed(textOut);
            }
            while (_lineNumber < point.AtLine)
            {
                if (!AdvanceLine(lineFeed)) throw new InvalidOperationException(string.Format("Insufficient lines ({0}). Cannot reach line {1} at pos {2}.", _lineNumber, point.AtLine, point.AtLinePos));

                // The target line is not written; Parse writes its prefix and the replacement
                // itself.
                if (_lineNumber == point.AtLine)
                    break;
                textOut.Write(_currentLine.Content);
                TransferLineFeed(textOut);
            }
        }

        void TransferRemaining(IEnumerator<Line> lineFeed, TextWriter textOut)
        {
            if (_lineCharacters != null)
            {
                // if we are on a line that has content, send the rest along
                if (_linePos <= _lineCharacters.Length)
                    textOut.Write(_lineCharacters, _linePos - 1, _lineCharacters.Length - _linePos + 1);
                TransferLineFeed(textOut);
            }
            while (AdvanceLine(lineFeed))
            {
                textOut.Write(_currentLine.Content);
                TransferLineFeed(textOut);
            }
        }

        bool AdvanceLine(IEnumerator<Line> lineFeed)
        {
            // Clearing the array marks that the new line has not been copied yet.
            _lineCharacters = null;
            if (!lineFeed.MoveNext())
            {
                _currentLine = null;
                return false;
            }
            ++_lineNumber;
            _linePos = 1;
            _currentLine = lineFeed.Current;
            return true;
        }

        void TransferLineFeed(TextWriter textOut)
        {
            // An EOF ending writes nothing, so the output keeps a missing final newline.
            if (_currentLine.Ending == LineEnding.LF)
                textOut.Write('\n');
            else if (_currentLine.Ending == LineEnding.CRLF)
                textOut.Write("\r\n");
        }
        void TransferLineFeed(StringBuilder textOut)
        {
            if (_currentLine.Ending == LineEnding.LF)
                textOut.Append('\n');
            else if (_currentLine.Ending == LineEnding.CRLF)
                textOut.Append("\r\n");
        }
    }
}
