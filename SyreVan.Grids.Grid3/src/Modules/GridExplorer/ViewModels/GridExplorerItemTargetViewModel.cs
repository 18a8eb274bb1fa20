/*
 * Base for items shown on explorer pages. It derives button colours, symbol and spinning state
 * from edit mode and file sync state, and holds drag and z-order state plus an optional delete
 * command. DependsOn names the properties each derived value is computed from.
 */
namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    using Common;
    using ComponentModel;
    using Grids.Storage.Synchronisation.Dropbox;
    using SyreVan.Symbols;
    using System.Windows.Input;

    public abstract class GridExplorerItemTargetViewModel : GridExplorerTargetViewModel
    {
        public abstract FileSyncState SyncState { get; }

        private int? _zIndexOverride;

        public int? ZIndexOverride
        {
            get { return _zIndexOverride; }
            set
            {
                _zIndexOverride = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// False both when there is no sync state and when the file is Deleted.
        /// </summary>
        [DependsOn(nameof(SyncState))]
        public bool HasSyncState => SyncState != FileSyncState.NoSyncState && SyncState != FileSyncState.Deleted;

        /// <summary>
        /// Edit mode gives a white button with a black foreground; otherwise the button is
        /// UserViewModel's blue with a white foreground.
        /// </summary>
        [DependsOn(nameof(IsEditing))]
        public Color ButtonBackColor => IsEditing ? Colors.White : UserViewModel.SensoryBlue;

        [DependsOn(nameof(IsEditing))]
        public Color ButtonForeColor => IsEditing ? Colors.Black : Colors.White;

        /// <summary>
        /// The button spins only outside edit mode while a download or upload is in progress.
        /// </summary>
        [DependsOn(nameof(IsEditing), nameof(SyncState))]
        public bool IsButtonSpinning => !IsEditing && (SyncState == FileSyncState.Downloading || SyncState == FileSyncState.Uploading);

        [DependsOn(nameof(IsEditing), nameof(SyncState))]
        public ISymbol ButtonSymbol
        {
            get
            {
                // Edit mode shows the cross whatever the sync state. Otherwise, available,
                // transferring and uploaded files show refresh, errors show the cross, NotBackedUp
                // shows the large symbol, and any other state shows nothing.
                if (IsEditing)
                {
                    return UserViewModel.CrossSymbol;
                }

                switch (SyncState)
                {
                    case FileSyncState.Available:
                    case FileSyncState.Downloading:
                    case FileSyncState.Uploaded:
                    case FileSyncState.Uploading:
                        return UserViewModel.RefreshSymbol;
                    case FileSyncState.DownloadError:
                    case FileSyncState.UploadError:
                        return UserViewModel.CrossSymbol;
                    case FileSyncState.NotBackedUp:
                        return UserViewModel.LargeSymbol;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// With this constructor DeleteCommand stays null.
        /// </summary>
        protected GridExplorerItemTargetViewModel()
        {
        }

        protected GridExplorerItemTargetViewModel(ICommand deleteCommand)
        {
            // The wrapper passes this item as the parameter, so the supplied command receives the
            // item to delete.
            DeleteCommand = new RelayCommand(() =>
            {
                deleteCommand.Execute(this);
            });
        }

        public ICommand DeleteCommand { get; }

        bool _isDragging = false;
        public bool IsDragging
        {
            get { return _isDragging; }
            set
            {
                _isDragging = value;
                NotifyOfPropertyChange("IsDragging");
            }
        }

        public override string ToString() => Name;
    }
}
