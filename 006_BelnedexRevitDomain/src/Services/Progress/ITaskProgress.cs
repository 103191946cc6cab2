/*
 * Reports int progress through IProgress, and adds a task name, a setter for it and a refresh
 * call.
 */
namespace Belnedex.Revit.Domain.Services.Progress
{
    public interface ITaskProgress : IProgress<int>
    {
        string Name { get; }

        void Refresh();

        void SetTaskName(string taskName);
    }
}
