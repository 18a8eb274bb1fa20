/*
 * One entry in the scan block list, for one block number. Selection is tri-state: true, false, or
 * null for a block used by only some cells. Setting it to true makes the parent assign this block
 * to all its cells through an undoable action. Any set, including false or null, makes the parent
 * re-notify SelectedItem before this item raises its own change. The constructor writes the
 * backing field directly, so creating an item changes no cells. The audio description falls back
 * to a numbered default when the stored text is null or empty.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Modal;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar
{
    public class ScanBlockItemViewModel : AudioDescriptionViewModel
    {
        private readonly ScanBlockSidebarViewModel _parent;
        private readonly ScanBlockAudioDescription _scanBlockAudioDescription;
        private bool? _isSelected;

        public int Number { get; }
        
        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (_isSelected.HasValue && _isSelected.Value)
                {
                    _parent.SetScanBlock(Number);
                }
                _parent.OnItemIsSelectedChanged();
                NotifyOfPropertyChange("IsSelected");
            }
        }

        public override string AudioDescription
        {
            get { return !string.IsNullOrEmpty(_scanBlockAudioDescription.AudioDescription) ? _scanBlockAudioDescription.AudioDescription : DefaultAudioDescription; }
        }

        public override string DefaultAudioDescription
        {
            get => FallbackAudioDescriptions.GetFallbackBlockDescription(Number);
        }

        public string AccessText
        {
            // The number is inserted with an underscore before it, e.g. "_3" for block 3, into the
            // translated "Scan Block {0}" text.
            get { return string.Format("Scan Block {0}".T("Grid Editor"), "_" + Number); }
        }

        public ScanBlockItemViewModel(ScanBlockSidebarViewModel parent, int number, bool? isSelected, 
            EditableGridViewModel editableGridViewModel, ScanBlockAudioDescription audioDescription)
            : base(editableGridViewModel, audioDescription)
        {
            _parent = parent;
            Number = number;
            _isSelected = isSelected;
            _scanBlockAudioDescription = audioDescription;
        }
    }
}
