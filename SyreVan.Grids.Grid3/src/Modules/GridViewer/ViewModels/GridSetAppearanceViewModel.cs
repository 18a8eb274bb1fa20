/*
 * Exposes a grid set's appearance settings for binding. Each property writes straight to the
 * wrapped AppearanceSettings model and raises a property notification. The one exception is
 * CurrentComputerControlCellSize, which is held only in this view model and overrides the stored
 * cell size once it has been set. Clone copies the model and wraps the copy in a new view model.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class GridSetAppearanceViewModel : ViewModelBase
    {
        public GridSetAppearanceViewModel(AppearanceSettings model)
        {
            Model = model;
        }

        public AppearanceSettings Model { get; }

        public CellSpacing CellSpacing
        {
            get { return Model.CellSpacing; }
            // Setters here notify on every assignment, even when the value is unchanged.
            set
            {
                Model.CellSpacing = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HideEmptyCells
        {
            get { return Model.HideEmptyCells; }
            set
            {
                Model.HideEmptyCells = value;
                NotifyOfPropertyChange();
            }
        }

        public bool TextAtTop
        {
            get { return Model.TextAtTop; }
            set
            {
                Model.TextAtTop = value;
                NotifyOfPropertyChange();
            }
        }
        public Theme Theme
        {
            get { return Model.Theme; }
            set
            {
                Model.Theme = value;
                NotifyOfPropertyChange();
            }
        }
        public double ComputerControlCellSize
        {
            get { return Model.ComputerControlCellSize; }
            set
            {
                Model.ComputerControlCellSize = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Null means no override has been set, and the getter then falls back to the stored size.
        /// </summary>
        private double? _currentComputerControlCellSize;
        [DependsOn("ComputerControlCellSize")]
        public double CurrentComputerControlCellSize
        {
            get
            {
                // For example, with a stored size of 1.5 and no override this returns 1.5; after
                // assigning 2.0 it returns 2.0 even if the stored size later changes, because the
                // setter takes a plain double and the override stays in place.
                if (_currentComputerControlCellSize == null)
                {
                    return ComputerControlCellSize;
                }
                return _currentComputerControlCellSize.GetValueOrDefault();
            }
            set
            {
                _currentComputerControlCellSize = value;
                NotifyOfPropertyChange();
            }
        }

        public GridSetAppearanceViewModel Clone()
        {
            // The override is not part of the model, so the clone starts without it and reports
            // the stored size.
            return new GridSetAppearanceViewModel(Model.Clone());
        }
    }
}
