/*
 * Represents one sound in a browser result list and, when given a renaming function, lets the user
 * rename it in place. SetIsEditingAsync drives the edit. Switching it on only flips the flag.
 * Switching it off commits the typed caption through the renaming function, which replaces
 * SearchResult on success; on failure it shows an error and restores the caption.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.IO;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public class SoundSearchResultViewModel : SearchResultViewModelBase
    {
        private readonly Func<string, IArchiveEntry, IArchiveEntry>? _renamingFunction;
        private string _editableCaption;
        private bool _isEditing;
        private bool _isPlaying;

        public override bool ShowCaption => false;

        public SoundArchiveEntry SearchResult { get; private set; }

        public SoundSearchResultViewModel(SoundArchiveEntry pictureSearchResult, string groupName, Func<string, IArchiveEntry, IArchiveEntry>? renamingFunc = null)
            : base(groupName)
        {
            SearchResult = pictureSearchResult;
            _renamingFunction = renamingFunc;
            _isEditing = false;
            _editableCaption = pictureSearchResult.Name;
        }

        public override string Caption => SearchResult.Name;

        public string EditableCaption
        {
            // Without a renaming function the typed text is ignored and the sound's own name is
            // shown.
            get => IsEditable ? _editableCaption : Caption;
            set
            {
                _editableCaption = value;
                NotifyOfPropertyChange(nameof(EditableCaption));
            }
        }

        public bool IsEditable => _renamingFunction is not null;

        public bool IsEditing => _isEditing;

        public async Task SetIsEditingAsync(bool value)
        {
            if (IsEditable is false || _isEditing == value) return;

            _isEditing = value;
            NotifyOfPropertyChange(nameof(IsEditing));

            // The check uses the archive file name without extension. For an entry at
            // sounds/Bell.wav that is Bell, so a caption left as Bell skips the rename. Entering
            // edit mode also returns here.
            var entryName = Path.GetFileNameWithoutExtension(SearchResult.ArchiveEntry.FullName);
            if (_isEditing is true || entryName == EditableCaption)
                return;

            // actually rename
            var newEntry = _renamingFunction!(EditableCaption, SearchResult.ArchiveEntry);
            if (newEntry is not null)
                SearchResult = new SoundArchiveEntry(newEntry, EditableCaption);
            else
            {
                await MessageBoxUtility.ShowAsync("Failed to rename sound file.".T("Sound Browser Window"));
                // Restores the file name, not the earlier display name.
                EditableCaption = entryName;
            }
        }

        /// <summary>
        /// Only stores the flag and raises change notification; nothing here starts or stops audio.
        /// </summary>
        public bool IsPlaying
        {
            get => _isPlaying;
            set
            {
                _isPlaying = value;
                NotifyOfPropertyChange(nameof(IsPlaying));
            }
        }
    }
}
