/*
 * An immutable progress report for learning a remote-control code, pairing a message with an
 * InProgress, Succeeded or Failed status. Each static property builds a new instance on every
 * read, so its translated text is looked up at the time of use.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class LearnProgress
    {
        public enum ProgressStatus
        {
            InProgress,
            Succeeded,
            Failed
        }

        /// <summary>
        /// Both values are set only by the constructor.
        /// </summary>
        public string Message { get; }
        public ProgressStatus Status { get; }

        /// <summary>
        /// The status defaults to InProgress, so a report built from a message alone counts as
        /// unfinished.
        /// </summary>
        public LearnProgress(string message, ProgressStatus status = ProgressStatus.InProgress)
        {
            Message = message;
            Status = status;
        }

        public static LearnProgress HoldButton
            => new LearnProgress(StringTranslator.T("Hold down the button on your remote control.", "Environment Control Learning"), ProgressStatus.InProgress);

        /// <summary>
        /// Gives the same instruction as HoldButton, adding a warning that the hold may last up to
        /// 10 seconds.
        /// </summary>
        public static LearnProgress HoldButtonForTen
            =>
                new LearnProgress(
                    StringTranslator.T(
                        "Hold down the button on your remote control.  You may have to hold the button for up to 10 seconds.", "Environment Control Learning"),
                    ProgressStatus.InProgress);

        /// <summary>
        /// One of several InProgress prompts that tell the user what to do with the remote during
        /// learning.
        /// </summary>
        public static LearnProgress ReleaseButton
            => new LearnProgress(StringTranslator.T("Release the button on your remote control.", "Environment Control Learning"), ProgressStatus.InProgress);

        public static LearnProgress PressAndReleaseButton
            => new LearnProgress(StringTranslator.T("Press and release the button on your remote control.", "Environment Control Learning"),
                ProgressStatus.InProgress);

        public static LearnProgress Wait
            => new LearnProgress(StringTranslator.T("Please wait...", "Environment Control Learning"), ProgressStatus.InProgress);

        /// <summary>
        /// Reuses ErrorMessage, so the failure text matches wherever only the string is needed.
        /// </summary>
        public static LearnProgress Error
            => new LearnProgress(ErrorMessage, ProgressStatus.Failed);

        public static LearnProgress FailedToConnect
            => new LearnProgress(StringTranslator.T("Could not connect to transmitter.", "Environment Control Learning"), ProgressStatus.InProgress);

        public static LearnProgress NoResponseWhilstLearning
            =>
                new LearnProgress(
                    StringTranslator.T(
                        "The transmitter was not able to detect a signal.  Please check your remote is functioning and aligned with the learning window, and then try again.", "Environment Control Learning"),
                    ProgressStatus.InProgress);

        public static LearnProgress Cancelled
            => new LearnProgress("Learning cancelled.", ProgressStatus.Failed);

        /// <summary>
        /// The only report here with the Succeeded status.
        /// </summary>
        public static LearnProgress Success
            => new LearnProgress(StringTranslator.T("Learning complete.", "Environment Control Learning"), ProgressStatus.Succeeded);

        /// <summary>
        /// Returned as a plain string for callers that need the text without a LearnProgress.
        /// </summary>
        public static string ErrorMessage
            => StringTranslator.T("Failed to learn.", "Environment Control Learning");
    }
}
