/*
 * Extension helpers that show or hide countdown progress on a target, depending on which progress
 * interface it implements. Style, colour and direction reach only targets with
 * IProgressProperties.
 */
namespace SyreVan.Grids.Input.Util
{
    using SyreVan.Common;
    using SyreVan.Grids.Input.Targets;
    using SyreVan.Grids.Storage.Grid3.UserSettings;

    public static class ProcessExtensions
    {
        public static void ShowProgress(this ITarget target, CountdownIndicatorStyle countdownStyle, Color countdownColour, double progress, ProgressDirection direction)
        {
            // IProgressProperties is matched first, so a target implementing both interfaces gets
            // the full style. A target with only ITargetProgress gets just the number, and any
            // other target is ignored.
            switch (target)
            {
                case IProgressProperties progressProperties:
                    progressProperties.ShowProgress(countdownStyle, countdownColour, progress, direction);
                    break;
                case ITargetProgress targetProgress:
                    targetProgress.Progress = progress;
                    break;
            }
        }

        public static void ShowProgress(this IProgressProperties progressProperties, CountdownIndicatorStyle countdownStyle, Color countdownColour, double progress, ProgressDirection direction)
        {
            progressProperties.ProgressDirection = direction;
            progressProperties.ProgressStyle = countdownStyle;
            progressProperties.ProgressColour = countdownColour;
            progressProperties.Progress = progress;
        }

        /// <summary>
        /// A target with only ITargetProgress is left unchanged.
        /// </summary>
        public static void RemoveProgress(this ITarget target)
        {
            if (target is IProgressProperties progressProperties)
            {
                progressProperties.RemoveProgress();
            }
        }

        public static void RemoveProgress(this IProgressProperties progressProperties)
        {
            // Only the style changes; Progress, colour and direction keep their last values.
            progressProperties.ProgressStyle = CountdownIndicatorStyle.NoIndicator;
        }
    }
}
