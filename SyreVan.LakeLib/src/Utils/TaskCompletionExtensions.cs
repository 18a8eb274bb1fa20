/*
 * Races a completion source's task against a delay and returns true if the task finishes first; a
 * faulted or cancelled task also counts as finished.
 */
namespace SyreVan.LakeLib.Utils;

public static class TaskCompletionExtensions
{
    /// <summary>
    /// Returns true if a task completed without a timeout
    /// </summary>
    public static async Task<bool> CompletedWithoutTimeout<T>(this TaskCompletionSource<T> taskCS, TimeSpan timeout)
    {
        return await Task.WhenAny(taskCS.Task, Task.Delay(timeout)) == taskCS.Task;
    }

    public static async Task<bool> CompletedWithoutTimeout(this TaskCompletionSource taskCS, TimeSpan timeout)
    {
        // An already completed task returns true at once without starting a delay.
        if (taskCS.Task.IsCompleted)
        {
            return true;
        }

        return await Task.WhenAny(taskCS.Task, Task.Delay(timeout)) == taskCS.Task;
    }
}
