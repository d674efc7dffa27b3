/*
 * Groups database log codes; only this assembly can create instances.
 */
namespace ValteMex.Administration.Logging.CodeDefinitions
{
    public class Database
    {
        internal Database() { }

        /// <summary>
        /// Returns the same fixed code on every access.
        /// </summary>
        public int DatabaseConnectionFailed => 10000;
    }
}
