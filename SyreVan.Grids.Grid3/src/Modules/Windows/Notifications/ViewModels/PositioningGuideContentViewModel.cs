/*
 * Builds the eye gaze positioning guide popup as a fixed grid of 5 rows and 6 columns. The grid
 * holds a close button, a title, a view button that switches monitor, a calibrate button, and two
 * live cells for the eye gaze monitor and the distance indicator. The row and column definitions
 * are added before any cell is made, because every cell is created from their counts. The view
 * model passes itself to the live cells as their IEyeGazeLiveCellStateProvider. ActivateCommands
 * maps the cell commands to actions, and Layout returns a centred rectangle of fixed proportions
 * inside the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using ColourStyle = SyreVan.Grids.Storage.Grid3.Styles.GridSetStyle;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
    public class PositioningGuideContentViewModel : PopupContentViewModelBase, IEyeGazeLiveCellStateProvider
    {
        /// <summary>
        /// Layout compares this with height divided by width, so the guide ends up 0.58 times as
        /// tall as it is wide.
        /// </summary>
        private const double TargetWidthToHeightRatio = 0.58;

        private static readonly string ViewCaption = SyreVan.Translation.StringTranslator.T("View", "User Settings Access Eye Gaze", null, null);
        private static readonly string CloseCaption = SyreVan.Translation.StringTranslator.T("Close", "User Settings Access Eye Gaze", null, null);
        private static readonly string CalibrateCaption = SyreVan.Translation.StringTranslator.T("Calibrate", "User Settings Access Eye Gaze", null, null);
        private static readonly string PositionGuideCaption = SyreVan.Translation.StringTranslator.T("Positioning guide", "User Settings Access Eye Gaze", null, null);
        private static readonly GridBackground BackgroundColor = new SolidColorGridBackground(Color.FromHtmlColor("#2C2E34FF"));
        /// <summary>
        /// The default style leaves back and font colours unset. The close style adds a filled back
        /// colour, and the no-background style makes the cell transparent; all three use the same
        /// font at size 28.
        /// </summary>
        private static readonly ColourStyle _defaultStyle = new ColourStyle
        {
            BorderColour = Colors.Transparent,
            FontName = "Booster",
            FontSize = 28
        };
        private static readonly ColourStyle _closeStyle = new ColourStyle
        {
            BackColour = Color.FromHtmlColor("#D14841FF"),
            BorderColour = Colors.Transparent,
            FontColour = Colors.White,
            FontName = "Booster",
            FontSize = 28
        };
        private static readonly ColourStyle _noBackgroundStyle = new ColourStyle
        {
            BackColour = Colors.Transparent,
            BorderColour = Colors.Transparent,
            FontColour = Colors.White,
            FontName = "Booster",
            FontSize = 28
        };

        /// <summary>
        /// Backing field for ContentMargin, which Layout sets to 2% of the shorter screen side.
        /// </summary>
        private double _contentMargin;

        public PositioningGuideContentViewModel(UserLanguage userLanguage)
            : base(userLanguage, BackgroundColor)
        {
            // These must run before the cells below are built, since the row and column counts
            // passed to every cell, including those from CreateEyeGazeLiveCell, come from these
            // definitions.
            RowDefinitions.AddRangeModels(CreateRowDefinitions());
            ColumnDefinitions.AddRangeModels(CreateColumnDefinitions());

            AppearanceSettings.CellSpacing = CellSpacing.ExtraLarge;

            var rows = RowDefinitions.Count;
            var columns = ColumnDefinitions.Count;

            var closeCommand = new Command(ClosePositioningGuideCommandDefinition.Instance);
            var changeEyeGazeMonitorCommand = new Command(EyeGazeChangeMonitorCommandDefinition.Instance);
            var calibrateCommand = new Command(CalibrateEyeGazeCommandDefinition.Instance);

            // Each Int32Rect gives X, Y, width and height, which fit the grid as column, row,
            // column span and row span. For example, X = 5 for calibrate is the last of the 6
            // columns, and the monitor at (2, 1, 2, 3) covers columns 2–3 and rows 1–3, under the
            // title at (2, 0, 2, 1).
            Cells = new[]
            {
                CellFabrication.CreateCell(new Int32Rect(0, 0, 1, 2), rows, columns, CloseCaption, "cross", closeCommand, _closeStyle, this),
                CellFabrication.CreateCell(new Int32Rect(2, 0, 2, 1), rows, columns, PositionGuideCaption, null, null, _noBackgroundStyle, this),
                CellFabrication.CreateCell(new Int32Rect(0, 3, 1, 2), rows, columns, ViewCaption, "video_camera", changeEyeGazeMonitorCommand, _defaultStyle, this),
                CellFabrication.CreateCell(new Int32Rect(5, 3, 1, 2), rows, columns, CalibrateCaption, "eyegaze_calibrate", calibrateCommand, _defaultStyle, this),
                CreateEyeGazeLiveCell(new Int32Rect(4, 1, 1, 3), "Settings.DistanceIndicator", _noBackgroundStyle),
                CreateEyeGazeLiveCell(new Int32Rect(2, 1, 2, 3), "Settings.EyeGazeMonitor", _noBackgroundStyle)
            };
        }

        public IEnumerable<CellViewModel> Cells { get; }
        public override IEnumerable<ITarget> Targets => Cells;
        public override IEnumerable<CellViewModelBase> VisibleCells => Cells;

        /// <summary>
        /// Implemented explicitly, so it is reached only through the interface; the live cells
        /// created below receive this instance as their provider.
        /// </summary>
        EyeGazeMonitorType IEyeGazeLiveCellStateProvider.CurrentMonitorType { get; set; }

        /// <summary>
        /// Raises a change notification on each set, so bindings pick up the margin computed by
        /// every Layout call.
        /// </summary>
        public double ContentMargin
        {
            get => _contentMargin;
            set
            {
                _contentMargin = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Commands are checked in order, and the first one with a recognised definition decides
        /// the result; unrecognised ones are skipped and any after the first handled one are never
        /// reached. Only the toggle and close positioning guide definitions return true. Every
        /// other handled command returns false, as does an empty list or a list of only unknown
        /// commands.
        /// </summary>
        public override bool ActivateCommands(IEnumerable<Command> commands, ITarget trigger, Action activatedCallback, UserAccessMethod accessMethod)
        {
            foreach (var command in commands)
            {
                switch (command.CommandDefinition)
                {
                    case TogglePositioningGuideCommandDefinition _:
                    case ClosePositioningGuideCommandDefinition _:
                        return true;
                    case EyeGazeChangeMonitorCommandDefinition _:
                        // Finds the first cell whose content is the eye gaze monitor live cell and
                        // moves it to the next monitor; if there is no such cell, the
                        // null-conditional call does nothing.
                        Cells.Select(c => c.Content)
                            .OfType<EyeGazeMonitorLiveCellViewModel>()
                            .FirstOrDefault()
                            ?.ChangeMonitor(ChangeMonitorParameter.Next);
                        return false;
                    case CalibrateEyeGazeCommandDefinition _:
                        // Calibration runs on the thread pool without being awaited, so this
                        // returns at once; the continuation runs only when the task faults, and it
                        // just logs the exception.
                        System.Threading.Tasks.Task.Run(() => AccessCommandHandler.Calibrate(false)).ContinueWith(t =>
                        {
                            Logger.Instance.Error($"Calibrate from positioning guide failed - {t.Exception}");
                        },
                        System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
                        return false;
                    case RestCommandDefinition _:
                        // Does nothing when GridApp.RestStates is null.
                        GridApp.RestStates?.ToggleRestState(command);
                        return false;
                    default:
                        continue;
                }
            }

            return false;
        }

        public override Rect Layout(Rect screenBounds, CalculateTextHeightFunc _)
        {
            // Example for a 1920 by 1080 screen: the margin is 1080 × 0.02 = 21.6, and the target
            // starts at 80% of each side, 1536 by 864. Since 864 / 1536 = 0.5625 is below 0.58,
            // the width becomes 864 / 0.58 ≈ 1489.7, placing the rectangle at X ≈ 215.2, Y = 108.
            ContentMargin = Math.Min(screenBounds.Width, screenBounds.Height) * 0.02;
            var targetWidth = screenBounds.Width - screenBounds.Width * 0.1 * 2;
            var targetHeight = screenBounds.Height - screenBounds.Height * 0.1 * 2;

            // Only the side that is relatively too long is cut, so the result always stays inside
            // the 80% area while keeping the ratio.
            if (targetHeight / targetWidth < TargetWidthToHeightRatio)
            {
                targetWidth = targetHeight / TargetWidthToHeightRatio;
            }
            else
            {
                targetHeight = targetWidth * TargetWidthToHeightRatio;
            }

            return new Rect
            {
                X = screenBounds.X + (screenBounds.Width - targetWidth) * 0.5,
                Y = screenBounds.Y + (screenBounds.Height - targetHeight) * 0.5,
                Width = targetWidth,
                Height = targetHeight
            };
        }

        /// <summary>
        /// Builds one of the two live cells from its ID: the parameters come from the ID, and a
        /// null style falls back to the no-background style. It reads the current row and column
        /// counts, so it must only be called after the definitions are added. Any other ID logs a
        /// warning and yields a cell with an empty caption and no command.
        /// </summary>
        private CellViewModel CreateEyeGazeLiveCell(Int32Rect pos, string liveCellId, ColourStyle style)
        {
            var rows = RowDefinitions.Count;
            var columns = ColumnDefinitions.Count;
            var parameters = CellParametersViewModel.Create(CellParameters.FromLiveCellId(liveCellId));
            var cellContent = new CellStyleContentViewModel(new GridSetStyleViewModel(style ?? _noBackgroundStyle), new StyleCellContent());

            switch (liveCellId)
            {
                case "Settings.EyeGazeMonitor":
                    var eyeGazeViewModel = new EyeGazeMonitorLiveCellViewModel(this, parameters, cellContent, null);
                    return CellFabrication.CreateCell(pos, rows, columns, eyeGazeViewModel, this);
                case "Settings.DistanceIndicator":
                    var distanceIndicatorViewModel = new DistanceIndicatorContentViewModel(new CaptionAndImageCellContent());
                    var eyeGazeDistanceViewModel = new EyeGazeDistanceIndicatorLiveCellViewModel(this, parameters, cellContent, distanceIndicatorViewModel);
                    return CellFabrication.CreateCell(pos, rows, columns, eyeGazeDistanceViewModel, this);
                default:
                    Logger.Instance.Warn("Attempted to create unexpected live cell with ID " + liveCellId + " for positioning guide");
                    return CellFabrication.CreateCell(pos, rows, columns, string.Empty, null, null, _noBackgroundStyle, this);
            }
        }

        /// <summary>
        /// Five rows sized 1, 1, 3, 1, 1, so the middle row, which both live cells span, is the
        /// tallest; AddRangeModels consumes the iterator once.
        /// </summary>
        private static IEnumerable<RowDefinition> CreateRowDefinitions()
        {
            yield return new RowDefinition { Height = ColumnRowSize.Size1 };
            yield return new RowDefinition { Height = ColumnRowSize.Size1 };
            yield return new RowDefinition { Height = ColumnRowSize.Size3 };
            yield return new RowDefinition { Height = ColumnRowSize.Size1 };
            yield return new RowDefinition { Height = ColumnRowSize.Size1 };
        }

        private static IEnumerable<ColumnDefinition> CreateColumnDefinitions()
        {
            yield return new ColumnDefinition { Width = ColumnRowSize.Size3 };
            yield return new ColumnDefinition { Width = ColumnRowSize.Size2 };
            yield return new ColumnDefinition { Width = ColumnRowSize.Size3 };
            yield return new ColumnDefinition { Width = ColumnRowSize.Size3 };
            yield return new ColumnDefinition { Width = ColumnRowSize.Size2 };
            yield return new ColumnDefinition { Width = ColumnRowSize.Size3 };
        }

        /// <summary>
        /// Command definition behind the close cell, shared as one lazily created instance behind a
        /// private constructor. ActivateCommands recognises it by type; it reports empty display
        /// texts, no symbols, the access category and in-place execution.
        /// </summary>
        public class ClosePositioningGuideCommandDefinition : CommandDefinition
        {
            private static ClosePositioningGuideCommandDefinition _instance;
            public static ClosePositioningGuideCommandDefinition Instance => _instance ?? (_instance = new ClosePositioningGuideCommandDefinition());

            private ClosePositioningGuideCommandDefinition() { }

            public override string DisplayName => string.Empty;
            public override string DisplayDescription => string.Empty;
            public override string DisplayShortDescription => string.Empty;
            public override string ID => "ClosePositioningGuidePlaceholder";
            public override CommandCategory Category => CommandCategories.Access;

            protected override IEnumerable<string> GetSymbolReferences(string language) => Enumerable.Empty<string>();
            public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.InPlace;
        }
    }
}
