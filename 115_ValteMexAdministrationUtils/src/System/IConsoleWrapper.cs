/*
 * Abstracts reading and writing lines on the console.
 */
namespace ValteMex.Administration.Utils.System
{
    public interface IConsoleWrapper
    {
        string ReadLine();
        void WriteLine(string data);
    }
}
