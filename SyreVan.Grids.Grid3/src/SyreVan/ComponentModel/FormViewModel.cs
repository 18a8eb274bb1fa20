/*
 * Holds a form's status message and submitting state for binding, raising a change notice for
 * each. SubmitAsync marks the form as submitting, with a chosen progress style, for as long as an
 * action runs. DoAsyncAction wraps SubmitAsync, can hold a navigation-disabling scope open
 * meanwhile, and turns a thrown exception into an error status instead of passing it on. The
 * SetStatus methods replace the whole status with a new FormStatusViewModel subtype.
 */
namespace SyreVan.ComponentModel
{
    /// <summary>How a form shows that it is submitting.</summary>
    public enum FormSubmitProgressStyle
    {
        None,
        Status,
        Indeterminate,
        Determinate,
        Connecting,
        Loading,
        FormEnabled,
        SectionProgress,
        NextOperation,
    }

    /// <summary>A form's state: its status line and whether it is submitting.</summary>
    public class FormViewModel : ViewModelBase
    {
        private FormStatusViewModel _status;
        private bool _isSubmitting;
        private double _submitProgress;

        /// <summary>
        /// Raises no change notice; SubmitAsync sets it before IsSubmitting, so bindings that react
        /// to IsSubmitting read the new style.
        /// </summary>
        public FormSubmitProgressStyle SubmitProgressStyle { get; set; }

        public FormStatusViewModel Status
        {
            get => _status;
            private set
            {
                _status = value;
                NotifyOfPropertyChange(nameof(Status));
                // HasStatus is derived from Status, so it is notified whenever Status changes.
                NotifyOfPropertyChange(nameof(HasStatus));
            }
        }

        public bool HasStatus => Status != null;

        public bool IsSubmitting
        {
            get => _isSubmitting;
            private set
            {
                _isSubmitting = value;
                NotifyOfPropertyChange(nameof(IsSubmitting));
            }
        }

        /// <summary>
        /// SubmitAsync neither sets nor resets this value.
        /// </summary>
        public double SubmitProgress
        {
            get => _submitProgress;
            set
            {
                _submitProgress = value;
                NotifyOfPropertyChange(nameof(SubmitProgress));
            }
        }

        public void ResetStatus() => Status = null;

        public void SetStatusValidation(string message) => Status = new FormStatusViewModel.Validation(message);

        public void SetStatusSubmitting(string message) => Status = new FormStatusViewModel.Submitting(message);

        public void SetStatusSubmissionResponse(FormSubmissionResponseSeverity severity, string message, FormStatusViewModel.ResponseCommand responseCommand = null)
            => Status = new FormStatusViewModel.SubmissionResponse(severity, message, responseCommand);

        public void SetStatusSubmissionResponse(FormSubmissionResponseSeverity severity, string message, System.Windows.Input.ICommand command, string commandMessage)
            => SetStatusSubmissionResponse(severity, message, new FormStatusViewModel.ResponseCommand(commandMessage, command));

        /// <summary>
        /// Runs an action while the form shows it is submitting (and, where given, navigation is disabled); a failure
        /// shows as an error response. True when the action completed.
        /// </summary>
        public async Task<bool> DoAsyncAction(FormSubmitProgressStyle progressStyle, Func<Task> action, Func<IDisposable> disableNavigation = null)
        {
            // A null delegate or a null scope is allowed by using, and then nothing is disposed.
            // The scope stays open until after any error status is set.
            using (disableNavigation?.Invoke())
            {
                try
                {
                    // Awaited here so that exceptions thrown later in the action still reach the
                    // catch below.
                    await SubmitAsync(progressStyle, action);
                    return true;
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // Cancellation is not caught and reaches the caller with no status. Any other
                    // exception becomes an error status with its message, and the method returns
                    // false.
                    SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Error, ex.Message);
                    return false;
                }
            }
        }

        public async Task SubmitAsync(FormSubmitProgressStyle progressStyle, Func<Task> action)
        {
            // The style is set before IsSubmitting so it is already in place when the change
            // notice is raised.
            SubmitProgressStyle = progressStyle;
            IsSubmitting = true;
            try
            {
                await action();
            }
            finally
            {
                // Reset in finally, so a throw or a cancellation still ends the submitting state.
                IsSubmitting = false;
            }
        }
    }
}
