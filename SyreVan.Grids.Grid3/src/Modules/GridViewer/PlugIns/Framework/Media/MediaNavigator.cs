/*
 * Tracks a current folder within a media folder tree and a current file index within that folder,
 * and raises events as either one changes. ChangeFolder sets a new root and takes ownership of it.
 * The Open... methods move down or up the tree. Next and previous wrap around the file list. Every
 * folder change resets the selection to the first file or to none and forces a CurrentFileChanged
 * event, which is followed by CurrentFolderChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class MediaNavigator : IDisposable
    {
        public EventHandler<FileEventArgs> CurrentFileChanged;
        public EventHandler<FolderEventArgs> CurrentFolderChanged;

        private readonly bool _autoSelectFirstFile;
        private IMediaFolder _rootFolder;
        private IMediaFolder _currentFolder;
        private CommandExecutionType _contentExecutionType;
        /// <summary>
        /// Null means no file is selected. Otherwise it is kept within 0 to Files.Count - 1, except
        /// when the list is empty.
        /// </summary>
        private int? _currentFileIndex;

        public MediaNavigator(bool autoSelectFirstFile)
        {
            _autoSelectFirstFile = autoSelectFirstFile;
        }

        /// <summary>
        /// The previous root is disposed, together with its subfolders, before the new one is
        /// adopted, so folders from the old tree must not be used afterwards.
        /// </summary>
        public void ChangeFolder(IMediaFolder folder, CommandExecutionType contentExecutionType)
        {
            CleanUp();
            _rootFolder = folder;
            _currentFolder = _rootFolder;
            _contentExecutionType = contentExecutionType;
            OnCurrentFolderChanged(false);
        }

        public IEnumerable<string> FolderNames => _currentFolder?.SubFolders.Select(f => f.Name) ?? Enumerable.Empty<string>();

        /// <summary>
        /// With no current folder this yields an empty list, so callers never see null.
        /// </summary>
        public IReadOnlyList<IMediaFile> Files => _currentFolder?.Files ?? new List<IMediaFile>();

        public void OpenChildFolder(string name)
        {
            // An unknown name leaves no current folder. Files then becomes empty, and only
            // ChangeFolder can recover from that state.
            _currentFolder = _currentFolder?.SubFolders.SingleOrDefault(f => f.Name == name);
            // This reloads the child's file list, which was first read when the parent listed its
            // subfolders.
            _currentFolder?.Refresh(false);
            OnCurrentFolderChanged(false);
        }

        /// <summary>
        /// Passing true also clears the parent's cached subfolders, so a folder that was deleted or
        /// emptied disappears from FolderNames.
        /// </summary>
        public void OpenParentFolder(bool deleted)
        {
            if (!HasParent) throw new InvalidOperationException();

            _currentFolder = _currentFolder?.Parent;
            _currentFolder?.Refresh(deleted);
            OnCurrentFolderChanged(false);
        }

        public bool HasParent => _currentFolder?.Parent != null;

        /// <summary>
        /// The selection is kept after a plain refresh. After a deletion, refreshed is false, so
        /// the selection is reset as it is for a new folder.
        /// </summary>
        public void RefreshPhotos(bool deleted)
        {
            _currentFolder?.Refresh(deleted);
            OnCurrentFolderChanged(!deleted);
        }

        private void OnCurrentFolderChanged(bool refreshed)
        {
            if (!refreshed)
            {
                // hasFolderChanged forces the file event even when the index stays the same, for
                // example when it goes from 0 to 0 in a new folder.
                SetCurrentFileIndex(_autoSelectFirstFile ? 0 : (int?)null, false, true);
            }
            CurrentFolderChanged?.Invoke(this, new FolderEventArgs(refreshed, _contentExecutionType));
        }

        /// <summary>
        /// An empty path or a path not found among the current Files clears the selection.
        /// </summary>
        public void SetCurrentFile(string filePath, bool pauseFirstFrame, CancellationToken? cancellationToken)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                SetCurrentFileIndex(null, false, true);
            }
            else
            {
                int index = Files.FindIndex(f => f.FullPath == filePath);
                SetCurrentFileIndex(index < 0 ? (int?)null : index, false, true, pauseFirstFrame, cancellationToken);
            }
        }

        /// <summary>
        /// With no selection, moving to the next file starts at the first one.
        /// </summary>
        public void GoToNextFile()
        {
            int? index = CurrentFileIndex;
            if (index.HasValue)
            {
                SetCurrentFileIndex(index + 1);
            }
            else
            {
                SetCurrentFileIndex(0);
            }
        }

        /// <summary>
        /// With no selection, moving to the previous file also starts at the first one, but it is
        /// flagged as a backward move.
        /// </summary>
        public void GoToPreviousFile()
        {
            int? index = CurrentFileIndex;
            if (index.HasValue)
            {
                SetCurrentFileIndex(index - 1, true);
            }
            else
            {
                SetCurrentFileIndex(0, true);
            }
        }

        private int? CurrentFileIndex => _currentFileIndex;

        /// <summary>
        /// Out-of-range indexes wrap around. With 5 files, 5 becomes 0 and -1 becomes 4. With an
        /// empty list, -1 stays -1 and 0 stays 0, and the event then carries a null file.
        /// </summary>
        private void SetCurrentFileIndex(int? value, bool isPrevious = false, bool hasFolderChanged = false, bool pauseFirstFrame = false, CancellationToken? cancellationToken = null)
        {
            if (value.HasValue)
            {
                if (value < 0)
                {
                    // Selected file index wrapped backward
                    value = Files.Count - 1;
                }

                if (value >= Files.Count)
                {
                    // Selected file index wrapped forward
                    value = 0;
                }
            }

            // The event fires only on a real change, unless a folder change forces it.
            if (_currentFileIndex != value || hasFolderChanged)
            {
                _currentFileIndex = value;
                CurrentFileChanged?.Invoke(this, new FileEventArgs(Files.Count == 0 || !_currentFileIndex.HasValue ? null : Files[_currentFileIndex.Value], isPrevious, pauseFirstFrame, cancellationToken));
            }
        }

        /// <summary>
        /// Only the root is disposed, because that also disposes every cached descendant, including
        /// the current folder.
        /// </summary>
        private void CleanUp()
        {
            _rootFolder?.Dispose();
            _currentFolder = null;
        }

        public void Dispose()
        {
            CleanUp();
        }

        /// <summary>
        /// The range check covers the empty-list state, in which the index can be 0 or -1 while
        /// there is no file.
        /// </summary>
        internal string GetCurrentFilePath()
        {
            if (!CurrentFileIndex.HasValue || CurrentFileIndex.Value < 0 || CurrentFileIndex.Value >= Files.Count)
            {
                return null;
            }

            return Files[CurrentFileIndex.Value].FullPath;
        }
    }
}
