using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ValteMex.Internationalization.Tokens
{
    /// <summary>
    /// Implements a "replace within textual data" operation.
    /// </summary>
    /// <remarks>
    /// This is useful when extracting field data from forms not written for localization.
    /// </remarks>
    public class DataFileTextReplace
    {
        public class Line
        {
            public string Content;
            public LineEnding Ending;

            public Line(string content, LineEnding ending)
            {
                this.Content = content;
                this.Ending = ending;
            }
        }

        /// <summary>
        /// EOF marks a final line that had no terminator, so nothing is written after it.
        /// </summary>
        public enum LineEnding
        {
            EOF  = 0,
            LF   = 1,
            CRLF = 2
        }

        /// <summary>
        /// A collection of DataFileTextPoints that will be replaced.
        /// </summary>
        private readonly List<IDataFileTextPoint> _points;
        private Line _currentLine = null;
        private int _lineNumber = 0;
        private int _linePos = 0;
        private char[] _lineCharacters = null;

        public DataFileTextReplace()
        {
            this._points = new List<IDataFileTextPoint>();
        }

        /// <summary>
        /// Add a point in the document where a string should be replaced.
        /// </summary>
        /// <param name="point"></param>
        public void AddReplacePoint(IDataFileTextPoint point)
        {
            this._points.Add(point);
        }

        /// <summary>
        /// Remove the entire collection of replacement points. This is useful for reusing the DataFileTextReplace
        /// logic against a different file with the same structure.
        /// </summary>
        public void ClearReplacePoints()
        {
            this._points.Clear();
        }

        /// <summary>
        /// Parse the data located in an input stream and write the various files to the output stream.
        /// </summary>
        /// <param name="textIn"></param>
        /// <param name="textOut"></param>
        public void Parse(TextReader textIn, TextWriter textOut)
        {
            StringBuilder terminatorSeek = new StringBuilder();
            this._currentLine = null;
            this._lineNumber = 0;
            this._linePos = 0;
            this._lineCharacters = null;
            using (IEnumerator<Line> lineFeed = ReadLines(textIn).GetEnumerator())
            {
                // Points are processed in document order; positions are 1-based line and column,
                // and overlapping points are not supported by the cursor logic.
                foreach (IDataFileTextPoint execPoint in this._points.OrderBy(x => x.AtLine).ThenBy(x => x.AtLinePos))
                {
                    this.TransferUntil(lineFeed, execPoint, textOut);

                    // The character array is built lazily when the target line was reached fresh
                    // by TransferUntil.
                    if (this._lineCharacters == null)
                    {
                        this._lineCharacters = this._currentLine.Content.ToArray();
                    }

                    if (this._linePos < execPoint.AtLinePos)
                    {
                        // Copies text between the cursor and the point start; with _linePos 1 and
                        // AtLinePos 5, four characters at indices 0 to 3.
                        textOut.Write(this._lineCharacters, this._linePos - 1, execPoint.AtLinePos - this._linePos);
                        this._linePos = execPoint.AtLinePos;
                    }

                    // initial offset; as match is generating
                    terminatorSeek.Append(this._lineCharacters, execPoint.AtLinePos - 1, this._lineCharacters.Length - execPoint.AtLinePos + 1);
                    // Gathers text from the point start across lines until the point's end marker
                    // appears in the accumulated text.
                    int newPos = this.LocateEndOfPoint(lineFeed, execPoint, terminatorSeek);
                    terminatorSeek.Length = 0;
                    if (newPos < 0)
                    {
                        throw new InvalidOperationException($@"Insufficient lines ({this._lineNumber}). String at {execPoint.AtLine}, {execPoint.AtLinePos} did not see end demarcation before EOF.");
                    }

                    // The cursor now sits just after the replaced span on the line where it ended,
                    // so later copying resumes there.
                    this._linePos = newPos;

                    textOut.Write(execPoint.ReplaceWith);
                }

                this.TransferRemaining(lineFeed, textOut);
            }
        }

        public static IEnumerable<Line> ReadLines(TextReader reader)
        {
            StringBuilder currentLine = new StringBuilder();
            bool lastLineEndIsCR = false;
            int charIn;
            // Read returns -1 at end; the test against zero also stops at a NUL character, ending
            // input there.
            while ((charIn = reader.Read()) > 0)
            {
                char inChar = (char) charIn;
                if (inChar == '\n')
                {
                    yield return new Line(currentLine.ToString(), lastLineEndIsCR ? LineEnding.CRLF : LineEnding.LF);
                    lastLineEndIsCR = false;
                    currentLine.Length = 0;
                }
                else
                {
                    // A CR is held back until the next character shows whether it starts CRLF; a
                    // lone CR is then kept as content.
                    if (lastLineEndIsCR)
                    {
                        currentLine.Append("\r");
                    }

                    if (inChar != '\r')
                    {
                        currentLine.Append(inChar);
                    }

                    lastLineEndIsCR = inChar == '\r';
                }
            }

            // A trailing line without terminator is emitted with EOF ending; an empty tail yields
            // no line, so a file ending in a newline gets no extra empty line.
            if (currentLine.Length > 0)
            {
                if (lastLineEndIsCR)
                {
                    currentLine.Append('\r');
                }

                yield return new Line(currentLine.ToString(), LineEnding.EOF);
            }
        }

        /// <summary>
        /// Scroll forward until the end of the given replacement point. This includes potentially advancing lines
        /// in multiple steps. After this function, subsequent calls can begin to copy lines from the input
        /// stream (if any eligible lines remain).
        /// </summary>
        /// <param name="lineFeed"></param>
        /// <param name="point"></param>
        /// <param name="accumulator"></param>
        /// <returns></returns>
        private int LocateEndOfPoint(IEnumerator<Line> lineFeed, IDataFileTextPoint point, StringBuilder accumulator)
        {
            int endMarkerPos;
            // ItemStopsAt returns a negative value until the accumulated text contains the end;
            // line endings are included so multi-line matches see them.
            while (0 > (endMarkerPos = point.ItemStopsAt(accumulator.ToString())))
            {
                this.TransferLineFeed(accumulator);
                if (!this.AdvanceLine(lineFeed))
                {
                    return -1;
                }
                accumulator.Append(this._currentLine.Content);
            }

            // seek indexes were fore the fact; we have to trim any overseek for doc transfer
            int truncateFromSeekEnd = accumulator.Length - endMarkerPos;  // transfer this amount as-is; then begin on next line
            this._lineCharacters = this._currentLine.Content.ToArray();
            return (this._currentLine.Content.Length - truncateFromSeekEnd) + 1; // 1-based indexing
        }

        /// <summary>
        /// Advance the current reader until the given point, while writing text to output as we go.
        /// </summary>
        /// <param name="lineFeed"></param>
        /// <param name="point"></param>
        /// <param name="textOut"></param>
        private void TransferUntil(IEnumerator<Line> lineFeed, IDataFileTextPoint point, TextWriter textOut)
        {
            // equivalent to ADVANCE; is the job of LocateEndOfPoint to set the location where the NEXT replacement can begin
            if (this._lineCharacters != null)
            {
                // A second point on the same line continues from the current cursor without
                // flushing the line.
                if (this._lineNumber == point.AtLine)
                {
                    return;
                }

                // on new line; so don't copy end _linePos; but write all chars before locating next
                if (this._linePos <= this._lineCharacters.Length)
                {
                    // Writes the rest of the current line from the cursor; when the replacement
                    // ended at the line end nothing is left to copy.
                    textOut.Write(this._lineCharacters, this._linePos - 1, this._lineCharacters.Length - this._linePos + 1);
                }

                this.TransferLineFeed(textOut);
            }

            while (this._lineNumber < point.AtLine)
            {
                if (!this.AdvanceLine(lineFeed))
                {
                    throw new InvalidOperationException($@"Insufficient lines ({this._lineNumber}). Cannot reach line {point.AtLine} at pos {point.AtLinePos}.");
                }

                // The target line is not written; Parse writes it piecewise around the
                // replacement.
                if (this._lineNumber == point.AtLine)
                {
                    return;
                }

                textOut.Write(this._currentLine.Content);
                this.TransferLineFeed(textOut);
            }
        }

        private void TransferRemaining(IEnumerator<Line> lineFeed, TextWriter textOut)
        {
            if (this._lineCharacters != null)
            {
                if (this._linePos <= this._lineCharacters.Length)
                {
                    textOut.Write(this._lineCharacters, this._linePos - 1, this._lineCharacters.Length - this._linePos + 1);
                }
                this.TransferLineFeed(textOut);
            }

            while (this.AdvanceLine(lineFeed))
            {
                textOut.Write(this._currentLine.Content);
                this.TransferLineFeed(textOut);
            }
        }

        // Return success or EOF
        private bool AdvanceLine(IEnumerator<Line> lineFeed)
        {
            // Clearing the array signals that the new line has not been partly consumed yet.
            this._lineCharacters = null;
            if (!lineFeed.MoveNext())
            {
                this._currentLine = null;
                return false;
            }

            ++this._lineNumber;
            this._linePos = 1;
            this._currentLine = lineFeed.Current;
            return true;
        }

        private void TransferLineFeed(TextWriter textOut)
        {
            // EOF endings write nothing, so output keeps a missing final newline as the input had.
            if (this._currentLine.Ending == LineEnding.LF)
            {
                textOut.Write("\n");
            }
            else if (this._currentLine.Ending == LineEnding.CRLF)
            {
                textOut.Write("\r\n");
            }
        }

        private void TransferLineFeed(StringBuilder textOut)
        {
            if (this._currentLine.Ending == LineEnding.LF)
            {
                textOut.Append("\n");
            }
            else if (this._currentLine.Ending == LineEnding.CRLF)
            {
                textOut.Append("\r\n");
            }
        }
    }
}
