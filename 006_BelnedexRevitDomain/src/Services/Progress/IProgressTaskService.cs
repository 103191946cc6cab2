/*
 * Runs an async task with a parameter object, a progress reporter and a cancellation token.
 */
namespace Belnedex.Revit.Domain.Services.Progress
{
    public interface IProgressTaskService
    {
        Task ExecuteAsync(object parameter, ITaskProgress progress, CancellationToken cancellationToken);
    }
}
