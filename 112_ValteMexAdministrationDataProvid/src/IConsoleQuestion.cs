/*
 * Declares one method that takes a question string and returns the answer as a bool.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IConsoleQuestion
    {
        bool GetAnswer(string question);
    }
}
