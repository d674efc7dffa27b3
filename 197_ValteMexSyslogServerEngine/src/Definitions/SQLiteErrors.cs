/*
 * COM-visible error list contract that exposes only Add and Clear.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.Definitions
{
    [ComVisible(true)]
    [Guid("21FCEE45-A939-4193-B611-953485A11807")]
    public interface SQLiteErrors
    {
        void Add(SQLiteError item);
        void Clear();
    }
}
