/*
 * Renders a form status view model as formatted inline text. Whenever the BoundStatus property
 * changes, it clears its inlines and rebuilds them from the status's concrete subtype. Validation
 * messages appear in red and submitting messages use the default styling. Submission responses are
 * coloured and weighted by severity, and can be followed by a line break and a hyperlink that runs
 * the response's command. Only replacing the property value triggers a rebuild; changes made
 * inside the same view model instance are not observed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.UI.Converters;

namespace SyreVan.FluentUI.Controls
{
    public class BoundStatusTextBlock : TextBlock
    {
        /// <summary>
        /// Registered with a change callback, so every new value, including null, rebuilds the
        /// displayed text.
        /// </summary>
        public static readonly DependencyProperty BoundStatusProperty =
            DependencyProperty.Register("BoundStatus", typeof (FormStatusViewModel), typeof (BoundStatusTextBlock),
                new FrameworkPropertyMetadata(OnBoundStatusChanged));

        /// <summary>
        /// The dependency property system needs this static callback. It forwards to the instance
        /// and casts both values with as, so a value of any other type arrives as null.
        /// </summary>
        private static void OnBoundStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BoundStatusTextBlock)d).OnBoundStatusChanged(
                e.OldValue as FormStatusViewModel,
                e.NewValue as FormStatusViewModel);
        }

        private void OnBoundStatusChanged(FormStatusViewModel oldValue, FormStatusViewModel newValue)
        {
            Refresh();
        }

        public FormStatusViewModel BoundStatus
        {
            get { return (FormStatusViewModel)GetValue(BoundStatusProperty); }
            set { SetValue(BoundStatusProperty, value); }
        }

        private void Refresh(){

            // Dispatcher.Invoke runs the rebuild synchronously on the control's UI thread, because
            // the inline collection can only be touched from that thread.
            Dispatcher.Invoke(() =>
            {
                // Clearing first means a null status leaves the block empty instead of keeping the
                // previous message.
                Inlines.Clear();

                FormStatusViewModel status = BoundStatus;

                if(status == null){
                    return;
                }

                // The three type checks are separate, not else-branches, so each subtype the
                // status matches adds its own inlines.
                var validation = status as FormStatusViewModel.Validation;
                if (validation != null)
                {
                    Inlines.AddRange(CreateInlines(validation));
                }
                var unconditinalMessage = status as FormStatusViewModel.Submitting;
                if (unconditinalMessage != null)
                {
                    Inlines.AddRange(CreateInlines(unconditinalMessage));
                }

                var submissionResponse = status as FormStatusViewModel.SubmissionResponse;
                if (submissionResponse != null)
                {
                    Inlines.AddRange(CreateInlines(submissionResponse));
                }

            });

        }

        private static IEnumerable<Inline> CreateInlines(FormStatusViewModel.Validation validation)
        {
            yield return new Run
                      {
                          Foreground = ColorToBrushConverter.Convert(Colors.Red),
                          Text = validation.Message
                      };
        }

        private static IEnumerable CreateInlines(FormStatusViewModel.Submitting submitting)
        {
            yield return new Run
                  {
                      Text = submitting.Message
                  };
        }

        private static IEnumerable CreateInlines(FormStatusViewModel.SubmissionResponse submissionResponse)
        {
            // Information responses are bold and the others use normal weight. The iterator runs
            // lazily, so GetColor's exception for an unknown severity only surfaces when AddRange
            // enumerates it inside Refresh.
            yield return new Run
                      {
                          Foreground = ColorToBrushConverter.Convert(GetColor(submissionResponse.Severity)),
                          Text = submissionResponse.Message,
                          FontWeight = submissionResponse.Severity == FormSubmissionResponseSeverity.Information ? FontWeights.Bold : FontWeights.Normal
                      };

            // The hyperlink is added only when a response command exists. It goes on its own line
            // and shows the command's message as its text.
            if (submissionResponse.ResponseCommand != null)
            {
                yield return new LineBreak();
                var commandRun = new Run { Text = submissionResponse.ResponseCommand.Message };
                yield return new Hyperlink(commandRun) { Command = submissionResponse.ResponseCommand.Command };
            }
        }

        /// <summary>
        /// Success and Information map to black, and Error and Warning map to red. Any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static Color GetColor(FormSubmissionResponseSeverity severity)
		{
		    switch (severity)
		    {
                case FormSubmissionResponseSeverity.Success:
                case FormSubmissionResponseSeverity.Information:
                    return Colors.Black;
                case FormSubmissionResponseSeverity.Error:
                case FormSubmissionResponseSeverity.Warning:
                    return Colors.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(severity), severity, "Invalid severity");
		    }
		}
    }
}
