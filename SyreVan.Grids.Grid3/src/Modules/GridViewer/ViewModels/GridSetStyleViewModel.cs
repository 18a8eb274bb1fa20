/*
 * Wraps a grid set cell style model for editing and display, writing each property change into the
 * model and raising notifications. Built-in styles are recognised by their key: their display name
 * comes from GridSetStyleCollection and they cannot be renamed. The view model subscribes to its
 * own PropertyChanged and forwards each notification to every style registered in _derivedStyles,
 * so those styles can react to changes in this one.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class GridSetStyleViewModel : ViewModelBase, ICellStyle, ISynchronisingViewModel<GridSetStyle>
    {
        private readonly GridSetStyle _model;
        public GridSetStyle Model
        {
            get { return _model; }
        }

        public GridSetStyleViewModel(GridSetStyle model)
        {
            _model = model;
            // The self-subscription is what drives forwarding to derived styles through
            // OnPropertyChanged.
            PropertyChanged += OnPropertyChanged;
        }

        public string SortId
        {
            get
            {
                // Returns the display name, except for the built-in style keyed "Default", which
                // yields null.
                var defaultBuiltInStyleModel = DisplayName;
                if (IsBuiltInStyle && _model.Key == "Default")
                    defaultBuiltInStyleModel = null;
                return defaultBuiltInStyleModel;
            }
        }

        public string DisplayName
        {
            get
            {
                if (IsBuiltInStyle)
                    return GridSetStyleCollection.GetBuiltInStyleDisplayName(_model.Key);
                else
                    return _model.Name;
            }
            set
            {
                // This check comes before the equality test, so assigning any value to a built-in
                // style throws, even its current name.
                if (IsBuiltInStyle)
                    throw new InvalidOperationException("Cannot rename built in styles.");
                if (_model.Name != value)
                {
                    // Null is rejected only when it differs from the current name; if the model's
                    // name is already null, assigning null does nothing.
                    if (value == null) throw new ArgumentNullException();
                    _model.Name = value;
                    NotifyOfPropertyChange();
                }
            }
        }

        public bool IsBuiltInStyle
        {
            get { return GridSetStyleCollection.IsBuiltInStyleKey(_model.Key); }
        }

        public string Key
        {
            get { return _model.Key; }
        }

        public Common.Color BackgroundColor
        {
            get { return _model.BackColour; }
            set
            {
                // The colour setters skip both the write and the notification when the value is
                // unchanged, so repeated assignments do not reach the derived styles.
                if (_model.BackColour != value)
                {
                    _model.BackColour = value;
                    NotifyOfPropertyChange();
                }
            }
        }

        public Common.Color TileColor
        {
            get { return _model.TileColour; }
            set
            {
                if (_model.TileColour != value)
                {
                    _model.TileColour = value;
                    NotifyOfPropertyChange();
                }
            }
        }

        public Common.Color BorderColor
        {
            get { return _model.BorderColour; }
            set
            {
                if (_model.BorderColour != value)
                {
                    _model.BorderColour = value;
                    NotifyOfPropertyChange();
                }
            }
        }

        public CellBackgroundShape CellBackgroundShape
        {
            get { return _model.BackgroundShape; }
            set
            {
                // Unlike the colour and font name setters, this setter and FontSize notify on
                // every assignment.
                _model.BackgroundShape = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The list is locked on itself while changes are forwarded, so any code that adds or
        /// removes derived styles should take the same lock to avoid disturbing that loop.
        /// </summary>
        internal readonly List<CellStyleContentViewModel> _derivedStyles = new List<CellStyleContentViewModel>();

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs for every property change this view model raises and passes on the original
            // sender and arguments, so each derived style sees which property changed.
            lock (_derivedStyles)
                foreach (var derivedStyle in _derivedStyles)
                {
                    derivedStyle.OnBasedOnStylePropertyChanged(sender, e);
                }
        }

        public string FontFamily
        {
            get { return _model.FontName; }
            set
            {
                if (_model.FontName != value)
                {
                    // Same rule as DisplayName: null is rejected only when it differs from the
                    // current font name.
                    if (value == null) throw new ArgumentNullException();
                    _model.FontName = value;
                    NotifyOfPropertyChange();
                }
            }
        }

        public double FontSize
        {
            get { return _model.FontSize; }
            set
            {
                _model.FontSize = value;
                NotifyOfPropertyChange();
            }
        }

        public Common.Color FontColor
        {
            get { return _model.FontColour; }
            set
            {
                if (_model.FontColour != value)
                {
                    _model.FontColour = value;
                    NotifyOfPropertyChange();
                }
            }
        }


        public override string ToString()
        {
            return DisplayName;
        }
    }
}
