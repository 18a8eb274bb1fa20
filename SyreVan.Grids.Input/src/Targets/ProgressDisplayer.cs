/*
 * Draws the scan countdown on targets in a fixed style and colour. Each call turns the scan
 * direction into a ProgressDirection, using the configured direction for forward scans and its
 * opposite otherwise, then asks the target to show the progress.
 */
using System;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Targets
{
    public class ProgressDisplayer
    {
        private readonly CountdownIndicatorStyle _countdownStyle;
        private readonly Color _countdownColour;

        /// <summary>
        /// The direction used for forward scans. It must be Up, Down, Left or Right, or a reverse
        /// scan throws.
        /// </summary>
        public ProgressDirection ProgressDirection { get; set; }

        public ProgressDisplayer(CountdownIndicatorStyle countdownStyle, Color countdownColour)
        {
            _countdownStyle = countdownStyle;
            _countdownColour = countdownColour;
        }

        public void ShowProgress(ITarget progressable, double progress, ScanDirection scanDirection)
        {
            ShowProgressInternal(progressable, progress, _countdownColour, scanDirection);
        }

        public void ShowProgressAll(System.Collections.Generic.IEnumerable<ITarget> progressables, double progress, ScanDirection scanDirection)
        {
            var items = progressables.ToList();

            for (var i = 0; i < items.Count; i++)
            {
                // With DimScanIndicator, only the first target gets the full colour. The rest keep
                // its RGB but use alpha 50. In other styles every target gets the full colour.
                var color = i == 0 || _countdownStyle != CountdownIndicatorStyle.DimScanIndicator ? _countdownColour : Color.FromArgb(50, _countdownColour.R, _countdownColour.G, _countdownColour.B);

                ShowProgressInternal(items[i], progress, color, scanDirection);
            }
        }

        private void ShowProgressInternal(ITarget target, double progress, Color color, ScanDirection scanDirection)
        {
            // Any scan direction other than Forward reverses the configured direction.
            var direction = scanDirection == ScanDirection.Forward ? ProgressDirection : ReverseDirection(ProgressDirection);
            target.ShowProgress(_countdownStyle, color, progress, direction);
        }

        private static ProgressDirection ReverseDirection(ProgressDirection progressDirection)
        {
            switch (progressDirection)
            {
                case ProgressDirection.Down:
                    return ProgressDirection.Up;
                case ProgressDirection.Up:
                    return ProgressDirection.Down;
                case ProgressDirection.Left:
                    return ProgressDirection.Right;
                case ProgressDirection.Right:
                    return ProgressDirection.Left;
                default:
                    // Reached for any value other than the four named directions.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
