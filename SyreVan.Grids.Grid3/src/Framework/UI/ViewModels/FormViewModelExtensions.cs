/*
 * Runs form actions so that failures become a status message on the form instead of propagating.
 * DoAsyncAction submits through the form and passes the whole submission to DoWithErrorHandling.
 * That method clears the previous status first and returns true only when the action completes.
 */
using System;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.UI.ViewModels
{
	public static class FormViewModelExtensions
	{
		public static async Task<bool> DoAsyncAction(
			this FormViewModel form,
			FormSubmitProgressStyle progressStyle,
			Func<Task> action,
			Func<IDisposable> disableNavigationCallback
		)
			=> await DoWithErrorHandling(
				form, () => form.SubmitAsync(
					progressStyle,
					async () =>
					{
						// With the default progress style, disableNavigationCallback is never
						// invoked. Otherwise its token is held for the whole action and disposed
						// even if the action throws.
						if (progressStyle != default(FormSubmitProgressStyle))
						{
							using (disableNavigationCallback())
							{
								await action();
							}
						}
						else
						{
							await action();
						}
					}
				)
			);

		public static async Task<bool> DoWithErrorHandling(this FormViewModel form, Func<Task> action)
		{
			try
			{
				form.ResetStatus();

				await action();

				return true;
			}
			catch (Grid3Exception ex)
			{
				FormSubmissionResponseSeverity statusSeverity;
				// Categories map to severity and log level: Info becomes Info and UserMistake
				// becomes Warning, both logged as info. SystemIssue becomes Warning logged as an
				// error, and None becomes Error with no logging. An unknown category throws
				// ArgumentOutOfRangeException, which escapes the method because the later catch
				// clause does not cover exceptions thrown inside this one.
				switch (ex.ErrorCode.GetCategory())
				{
					case Grid3ErrorCategory.Info:
						statusSeverity = FormSubmissionResponseSeverity.Info;
						Logger.Instance.Info(ex.ToString());
						break;
					case Grid3ErrorCategory.UserMistake:
						statusSeverity = FormSubmissionResponseSeverity.Warning;
						Logger.Instance.Info(ex.ToString());
						break;
					case Grid3ErrorCategory.SystemIssue:
						statusSeverity = FormSubmissionResponseSeverity.Warning;
						Logger.Instance.Error(ex.ToString());
						break;
					case Grid3ErrorCategory.None: // wrapped exception
						form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Error, ex.Message);
						return false;
					default:
						throw new ArgumentOutOfRangeException();
				}

				form.SetStatusSubmissionResponse(statusSeverity, ex.Message);
				return false;
			}
			catch (Exception exception)
			{
				Logger.Instance.ErrorFormat("Unexpected error: {0}", exception);

				// The message shown comes from the exception returned by the registered
				// IErrorHandling, with its braces doubled, placed inside the translated template.
				var unwrapped = ServiceContainer.GlobalInstance.GetService<IErrorHandling>().UnwrapException(exception);
				form.SetStatusSubmissionResponse(
					FormSubmissionResponseSeverity.Warning,
					string
						.Format("An unexpected error occurred: {0}".T(), unwrapped.Message.Replace("{", "{{").Replace("}", "}}"))
				);

				return false;
			}
		}
	}
}
