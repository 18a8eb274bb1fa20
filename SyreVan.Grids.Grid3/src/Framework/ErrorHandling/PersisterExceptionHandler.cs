/*
 * Runs an action and, when it throws, asks the user whether to retry. File-type exceptions (IO,
 * access denied, invalid data) produce a Yes/No message box built from the exception text and a
 * caller message. Yes runs the action again and No returns false. Any other exception goes to the
 * global unhandled exception handler and returns false. An optional cleanup action runs after
 * every failure, before anything is shown.
 */
using SyreVan.CrashReporting;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Framework.ErrorHandling
{
    public static class PersisterExceptionHandler
    {
	    /// <summary>
	    /// Returns true once the action completes. A retry is a fresh call to this method, made
	    /// whenever HandleException returns null.
	    /// </summary>
	    public static async Task<bool> TryActionWithRetry(Action action, string failMessage, Action failedAction = null)
	    {
		    try
		    {
			    action.Invoke();
                return true;
		    }
		    catch (Exception ex)
		    {
			    bool? handled = await HandleException(failedAction, ex, failMessage);
			    if (handled != null)
				    return handled.Value;
		    }

		    return await TryActionWithRetry(action, failMessage, failedAction);
	    }

	    public static async Task<bool> TryActionWithRetry(Func<Task> action, string failMessage, Action failedAction = null)
	    {
		    try
		    {
			    await action.Invoke();
			    return true;
            }
		    catch (Exception ex)
		    {
			    bool? handled = await HandleException(failedAction, ex, failMessage);
			    if (handled != null)
				    return handled.Value;
		    }

		    return await TryActionWithRetry(action, failMessage, failedAction);
	    }

	    /// <summary>
	    /// Returns false to stop or null to retry. A failing cleanup action is only logged, so it
	    /// cannot replace the original exception.
	    /// </summary>
	    private static async Task<bool?> HandleException(Action failedAction, Exception ex, string failMessage)
	    {
		    try
		    {
			    failedAction?.Invoke();
		    }
		    catch (Exception cleanUpException)
		    {
			    Logger.Instance.Error("Failed cleanUpAction - " + cleanUpException.Message);
		    }
		    
		    string message = GetUserReadableErrorMessage(ex, failMessage);
		    if (string.IsNullOrEmpty(message))
		    {
			    await ServiceContainer.GlobalInstance.GetService<IUnhandledExceptionHandler>().OnUnhandledException(ex);
			    return false;
			}

		    if (await MessageBoxUtility.ShowAsync(message, null, PlatformMessageBoxButton.YesNo) == PlatformMessageBoxResult.No)
				return false;

		    return null;
		}

        public static bool IsFileException(Exception ex)
        {
            return ex is IOException || ex is UnauthorizedAccessException || ex is InvalidDataException;
        }

	    /// <summary>
	    /// Returns null for non-file exceptions, which HandleException treats as unexpected. For
	    /// example, an IOException saying 'Disk full' with failMessage 'Save failed' gives 'Disk
	    /// full', a blank line, then 'Save failed'.
	    /// </summary>
	    public static string GetUserReadableErrorMessage(Exception ex, string failMessage)
	    {
		    if (!IsFileException(ex))
			    return null;

		    return ex.Message + System.Environment.NewLine + System.Environment.NewLine + failMessage;
	    }
    }
}
