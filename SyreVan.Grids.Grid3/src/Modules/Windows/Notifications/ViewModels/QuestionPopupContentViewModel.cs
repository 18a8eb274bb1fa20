/*
 * Shows a message box as a popup: a title, a message beside an icon, and one row of buttons, one
 * for each result the chosen button set yields. Activating a button stores its result, and Result
 * returns the given default until that happens. Layout starts from 40% of each screen side and
 * grows the box in 10% steps, up to 90%, to fit the buttons and text. When the box can grow no
 * further, Layout shrinks the font instead.
 */
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.Base.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.Utils;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
    public class QuestionPopupContentViewModel : PopupContentViewModelBase
    {
        /// <summary>
        /// Used as TargetHeight when no target height is passed in.
        /// </summary>
        public const double FallbackTargetCellHeight = 200;

        private readonly AccessibleMessageBoxResult _defaultResult;

        public double IconSize => 80;

        /// <summary>
        /// Null until a button is activated; after that, Result returns it instead of the default.
        /// </summary>
        public AccessibleMessageBoxResult? _result;
        public AccessibleMessageBoxResult Result => _result ?? _defaultResult;

        public ISymbol Icon { get; }
        public Color TileColor { get; }
        public Color TextColor { get; }
        public string Message { get; }
        public string FontFamily { get; }
        public string WindowTitle { get; }
        public double TargetHeight { get; }

        public QuestionPopupContentViewModel(string message, string windowTitle, UserLanguage language, double? targetHeight = null, GridSetStyle style = null, AppearanceSettings appearanceSettings = null, GridBackground background = null, SymbolFinder symbolFinder = null, ISymbol icon = null, AccessibleMessageBoxButtons messageBoxButton = AccessibleMessageBoxButtons.OK, AccessibleMessageBoxResult defaultResult = AccessibleMessageBoxResult.Unspecified)
                : base(language, background, appearanceSettings)
        {
            style = style ?? GridSetStyleFactory.CreateStyle("Default");

            Message = message;
            WindowTitle = windowTitle;
            FontFamily = style.FontName;
            FontSize = style.FontSize;
            TileColor = style.TileColour;
            // Caller heights are capped at 400: 500 gives 400, 150 stays 150, and no value gives
            // 200.
            TargetHeight = targetHeight.HasValue ? Math.Min(400, targetHeight.Value) : FallbackTargetCellHeight;

            Icon = icon ?? new LibrarySymbol("[GRID3X]information.wmf");
            TextColor = Background.IsLight ? Colors.Black : Colors.White;

            // The counter is increased inside the Select, so it counts only once
            // ToObservableCollection has enumerated the buttons. Each button gets column 0, 1, 2
            // and so on, and afterwards the counter equals the button count, which sets how many
            // column definitions are added below.
            var column = 0;

            Buttons = (messageBoxButton.ToResults()
                .Select(r => new AccessibleMessageBoxButtonViewModel(r, style, column++, this, symbolFinder))).ToObservableCollection();

            RowDefinitions.AddModel(new RowDefinition());
            ColumnDefinitions.AddRangeModels(Enumerable.Range(0, column).Select(_ => new ColumnDefinition()));

            _defaultResult = defaultResult;
        }

        private double _fontSize;
        public double FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                NotifyOfPropertyChange();
            }
        }

        public override IEnumerable<ITarget> Targets => Buttons;
        public override IEnumerable<CellViewModelBase> VisibleCells => Buttons;
        public ObservableCollection<AccessibleMessageBoxButtonViewModel> Buttons { get; }

        /// <summary>
        /// Only the trigger matters: any AccessibleMessageBoxButtonViewModel sets the result and
        /// returns true, whatever the commands are. Other triggers return false and leave the
        /// result as it was.
        /// </summary>
        public override bool ActivateCommands(IEnumerable<Command> commands, ITarget trigger, Action activatedCallback, UserAccessMethod accessMethod)
        {
            if (!(trigger is AccessibleMessageBoxButtonViewModel vm))
            {
                return false;
            }

            _result = vm.Result;
            return true;
        }

        public override Rect Layout(Rect screenBounds, CalculateTextHeightFunc calculateTextHeight)
        {
            var width = screenBounds.Width * 0.4;
            var height = screenBounds.Height * 0.4;
            var maxWidth = screenBounds.Width * 0.9;
            var maxHeight = screenBounds.Height * 0.9;
            // Example with TargetHeight 200, two buttons and a 1280 by 720 screen: margins are 20,
            // the buttons need 2 × (300 + 20) + 20 + 40 = 700 of width, and the fixed parts need
            // 200 + 80 + 40 = 320 of height. The box starts at 512 by 288, and the first loop
            // grows it four times, to about 749.6 by 421.7.
            var margins = TargetHeight * 0.1;
            var availableTitleWidth = width - 2 * margins - 40;
            var availableMessageWidth = width - IconSize - 3 * margins - 40;
            var otherHeight = TargetHeight + (4 * margins) + 40;
            var availableWidth = Buttons.Count * (TargetHeight * 1.5 + margins) + margins + 40;

            // Grows both sides by 10% only if both stay within 90% of the screen. It then
            // recomputes the two text widths so they stay in step with the new width.
            bool AttemptExpand()
            {
                var requiredWidth = width * 1.1;
                var requiredHeight = height * 1.1;

                if (requiredWidth <= maxWidth && requiredHeight <= maxHeight)
                {
                    width = requiredWidth;
                    height = requiredHeight;
                    availableTitleWidth = width - 2 * margins - 40;
                    availableMessageWidth = width - IconSize - 3 * margins - 40;
                    return true;
                }

                return false;
            }

            // Uses the current widths and font size, so it must be called again after each
            // expansion or font change.
            double CalculateRequiredHeight()
            {
                var titleHeight = calculateTextHeight(WindowTitle, FontSize, FontFamily, availableTitleWidth);
                var messageHeight = Math.Max(calculateTextHeight(Message, FontSize, FontFamily, availableMessageWidth), IconSize);

                return otherHeight + titleHeight + messageHeight;
            }

            // If the width isn't wide enough to accommodate the buttons or the content reduces to under 0
            // or height isn't sufficient then expand it to see if that brings it into range. If it won't expand
            // any further stop trying to make width match.
            while (availableTitleWidth <= 0 || availableMessageWidth <= 0 || width < availableWidth || height < otherHeight)
            {
                if (!AttemptExpand())
                {
                    break;
                }
            }

            var requiredHeight = CalculateRequiredHeight();

            // When the box cannot grow, the font shrinks by 10% per pass until it is 18 or less.
            // From 28 that runs 25.2, 22.68, 20.41, 18.37, 16.53, so the font can end below 18,
            // and the box may still be shorter than the text needs.
            while (height < requiredHeight)
            {
                if (!AttemptExpand())
                {
                    if (18 >= FontSize)
                    {
                        break;
                    }

                    FontSize *= 0.9;
                }

                requiredHeight = CalculateRequiredHeight();
            }

            return new Rect
            {
                Y = screenBounds.Y + ((screenBounds.Height * 0.5) - (height * 0.5)),
                X = screenBounds.X + ((screenBounds.Width * 0.5) - (width * 0.5)),
                Width = width,
                Height = height
            };
        }
    }
}
