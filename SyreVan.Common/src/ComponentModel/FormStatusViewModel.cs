using System.Windows.Input;

namespace SyreVan.ComponentModel
{
    /// <summary>The status line of a form: a validation message, a submitting message or the submission's response.</summary>
    public abstract class FormStatusViewModel
    {
        protected FormStatusViewModel(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public class Validation : FormStatusViewModel
        {
            public Validation(string message) : base(message)
            {
            }
        }

        public class Submitting : FormStatusViewModel
        {
            public Submitting(string message) : base(message)
            {
            }
        }

        public class SubmissionResponse : FormStatusViewModel
        {
            public SubmissionResponse(FormSubmissionResponseSeverity severity, string message, ResponseCommand responseCommand = null) : base(message)
            {
                Severity = severity;
                ResponseCommand = responseCommand;
            }

            public FormSubmissionResponseSeverity Severity { get; }

            public ResponseCommand ResponseCommand { get; }
        }

        /// <summary>A command offered with a submission response, shown as a link with its message.</summary>
        public class ResponseCommand
        {
            public ResponseCommand(string message, ICommand command)
            {
                Message = message;
                Command = command;
            }

            public string Message { get; }

            public ICommand Command { get; }
        }
    }
}
