/*
 * Contract exposing a single read-only string Name for a task.
 */
namespace ValteMex.Packaging.Core.PostActions.Website
{
    internal interface ITaskName
    {
        string Name { get; }
    }
}
