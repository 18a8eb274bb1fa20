/*
 * Live cell that shows a text summary of eye tracking quality taken from advanced monitor frames.
 * The base subscribes OnAdvancedMonitorFrame to the camera's advanced monitor. Because this cell
 * supplies that handler, the base reports the cell empty when the camera has no advanced monitor.
 * Each frame may replace DisplayText, at most once per refresh interval, with a markdown sentence
 * built by GetTrackStatusText. In edit mode the base's sample frame is swapped for a fixed frame
 * with mixed qualities.
 */
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public class EyeGazeTrackStatusLiveCellViewModel : EyeGazeLiveCellViewModelBase
    {
        private DateTime _nextEyeStatusTextRefreshTimestamp;
        /// <summary>
        /// The qualities Lost, Found and Lost make the two eye qualities differ, so the preview
        /// shows the three-part sentence. Its values are not null, so it never reads as no eyes
        /// detected.
        /// </summary>
        private static readonly AdvancedFrameEventArgs _dummyFrame =
            new AdvancedFrameEventArgs(DateTime.Now, System.Threading.CancellationToken.None, false, new Common.Point())
            {
                LeftEyeVisibility = new AdvanceMonitorInfoValue(0, MonitorInfoQuality.Lost),
                RightEyeVisibility = new AdvanceMonitorInfoValue(0, MonitorInfoQuality.Found),
                Distance = new AdvanceMonitorInfoValue(0, MonitorInfoQuality.Lost)
            };

        /// <summary>
        /// The constructor is private, so cells are built only through this factory, with the
        /// plug-in as state provider.
        /// </summary>
        public static readonly LiveCellFabrication<AccessPlugIn> Create =
            (plugIn, parameters) =>
            {
                var cellParameters = CellParametersViewModel.Create(
                    parameters.Model?.Parameters);

                var content = new CellFixedCaptionAndImageContentViewModel(parameters.Model?.CaptionAndImage);

                return new EyeGazeTrackStatusLiveCellViewModel(plugIn, cellParameters, parameters.Style,
                                                                parameters.Commands, content);
            };

        private EyeGazeTrackStatusLiveCellViewModel(IEyeGazeLiveCellStateProvider stateProvider,
                                                    CellParametersViewModel cellParameters,
                                                    CellStyleContentViewModel style,
                                                    ICellCommandsContentViewModel commandsContent,
                                                    ICellCaptionAndImageContentViewModel content)
            : base("Settings.TrackStatus", stateProvider, style, commandsContent, content, cellParameters)
        { }

        private IEnumerable<MarkdownText> _displayText;

        public IEnumerable<MarkdownText> DisplayText
        {
            get { return _displayText; }
            set
            {
                _displayText = value;
                NotifyOfPropertyChange(nameof(DisplayText));
            }
        }

        /// <summary>
        /// A method group yields equal delegates on every call, as the base constructor's check and
        /// CleanUp require.
        /// </summary>
        protected override EventHandler<AdvancedFrameEventArgs> AdvancedFrameHandler => OnAdvancedMonitorFrame;

        private void OnAdvancedMonitorFrame(object sender, AdvancedFrameEventArgs e)
        {
            // _nextEyeStatusTextRefreshTimestamp starts at DateTime.MinValue, so the first frame
            // always updates. Later frames that arrive before the interval has passed are dropped,
            // not queued. UtcNow is used for both the check and the next deadline.
            if (DateTime.UtcNow > _nextEyeStatusTextRefreshTimestamp)
            {
                // In edit mode the incoming frame is ignored and _dummyFrame is used instead.
                DisplayText = new[] { GetTrackStatusMarkdownText(IsEditMode ? _dummyFrame : e) };
                _nextEyeStatusTextRefreshTimestamp = DateTime.UtcNow.Add(
                    EyeGazeDistanceIndicatorLiveCellInfo.EyeStatusRefreshTime);
            }
        }

        public static MarkdownText GetTrackStatusMarkdownText(AdvancedFrameEventArgs frame)
        {
            // Full markdown parsing makes the ** markers added by GetTrackStatusText render as
            // bold.
            return new MarkdownText(GetTrackStatusText(frame, true), textParsingOptions: MarkdownText.TextParsingOptions.Full);
        }

        /// <summary>
        /// The no-eyes message needs all three values to be null. Otherwise each .Quality.Value is
        /// read, which throws if that quality is null.
        /// </summary>
        public static string GetTrackStatusText(AdvancedFrameEventArgs frame, bool withMarkdownSyntax = false)
        {
            // Evaluate to "No eyes detected" if all the following are null
            if (frame.Distance.Value == null)
            {
                if (frame.LeftEyeVisibility.Value == null)
                {
                    if (frame.RightEyeVisibility.Value == null)
                    {
                        return StringTranslator.T("No eyes detected", "Access Settings");
                    }
                }
            }

            // Each quality is translated and lower-cased before it is compared or formatted.
            string distance = EnumTranslator.GetTranslation(frame.Distance.Quality.Value).ToLower();
            string leftEye = EnumTranslator.GetTranslation(frame.LeftEyeVisibility.Quality.Value).ToLower();
            string rightEye = EnumTranslator.GetTranslation(frame.RightEyeVisibility.Quality.Value).ToLower();

            if (withMarkdownSyntax)
            {
                leftEye = $"**{leftEye}**";
                rightEye = $"**{rightEye}**";
                distance = $"**{distance}**";
            }

            // The comparison is made on the translated text, and bolding both eyes the same way
            // does not change its result. Equal strings give the two-argument sentence; different
            // ones fill left, right and distance in that order.
            return leftEye == rightEye
                ? string.Format(StringTranslator.T("Both eyes visibility is {0} and distance is {1}", "Access Settings"), leftEye, distance)
                : string.Format(StringTranslator.T("Left eye visibility is {0}, right eye visibility is {1} and distance is {2}", "Access Settings"), leftEye, rightEye, distance);
        }
    }
}
