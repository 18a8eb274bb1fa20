/*
 * Drives the photos view: folder browsing through MediaNavigator, a timed slideshow, deleting
 * photos, and camera snapshots saved to the snapshots folder. A folder change stops the slideshow
 * and invalidates every auto-content source, and a file change replaces the current media view
 * model. Camera state is guarded by _cameraLockObject. A snapshot requested before LiveCamera is
 * set is queued and runs when a camera is assigned, and a camera that has only just arrived gets a
 * one-second delay. The slideshow is a chain of delayed tasks, guarded by _slideshowLockObject and
 * a cancellation source that is replaced on every start.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;
using SyreVan.Services;
using SyreVan.Threading;
using static SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos.PhotoMediaViewModel;

#endregion

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
    public class PhotosPlugIn : MediaPlugInBase
    {
        #region Fields

        private readonly object _cameraLockObject = new();
        private readonly object _slideshowLockObject = new();
        private readonly IPhotoFolderSource _photoFolderSource;
        /// <summary>
        /// Snapshot requests made while no live camera exists. They are run and cleared, under the
        /// camera lock, when LiveCamera is next assigned.
        /// </summary>
        private readonly List<Action> _queuedCameraActions = new();
        /// <summary>
        /// A new source is created each time the slideshow starts, and cancelling it ends the
        /// pending delay.
        /// </summary>
        private CancellationTokenSource _slideshowCancellation = new();
        private bool _isSelectedCameraFrontFacing;
        private bool _isSlideShowPlaying;
        private bool _disposed;

        #endregion

        #region Snapshots

        private ICamera _liveCamera;
        /// <summary>
        /// TakeSnapshot uses this to check whether the camera has been available for more than half
        /// a second.
        /// </summary>
        private DateTime _timeLiveCameraBecameAvailable;

        internal ICamera LiveCamera
        {
            get { lock (_cameraLockObject) return _liveCamera;  }
            // Assigning LiveCamera, including null, stamps the time and flushes the queue while
            // the camera lock is held.
            set { lock (_cameraLockObject) { _liveCamera = value; _timeLiveCameraBecameAvailable = DateTime.Now; DelayedActions(); } }
        }

        /// <summary>
        /// Always called with the camera lock held. When the camera is null, the queued actions are
        /// cleared without running.
        /// </summary>
        private void DelayedActions()
        {
            if (_liveCamera != null)
            {
                foreach (var action in _queuedCameraActions)
                    action();
             }
            _queuedCameraActions.Clear();

        }

        private event EventHandler _snapshotTaken;
        /// <summary>
        /// Removing the last subscriber disposes the live camera.
        /// </summary>
        internal event EventHandler SnapshotTaken { add { _snapshotTaken += value; } remove { _snapshotTaken -= value; if (_snapshotTaken == null) DisposeLiveCamera(null); } }

        internal string GetCurrentFilePath()
        {
            return MediaNavigator.GetCurrentFilePath();
        }


        /// <summary>
        /// continueWith is handed to the camera's Dispose when a camera exists; otherwise it is
        /// invoked right away.
        /// </summary>
        public void DisposeLiveCamera(Action continueWith = null)
        {

            if (LiveCamera != null)
            {
                LiveCamera.Dispose(continueWith);
                LiveCamera = null;
            }
            else
                continueWith?.Invoke();
        }

        #endregion

        #region Camera Support

        internal ICameraService CameraService { get; private set; }

        internal string SelectedCameraName { get; private set; }

        internal event EventHandler SelectedCameraNameChanged;

        /// <summary>
        /// The stored flag records whether the resolved camera name equals FrontFacingCameraName,
        /// so it can differ from the value assigned.
        /// </summary>
        public bool IsFrontCamera
        {
            get { return _isSelectedCameraFrontFacing; }
            set
            {
                var generalSettings = GridApp.ComputerSettings.GeneralSettings;
                var selectedCameraName = generalSettings.GetCameraName(isFrontCamera: value);
                var isSelectedCameraFrontFacing =  generalSettings.FrontFacingCameraName == selectedCameraName;

                // The change event and the indicator update only when the name or the facing flag
                // actually changes.
                if (selectedCameraName != SelectedCameraName || isSelectedCameraFrontFacing != _isSelectedCameraFrontFacing)
                {
                    _isSelectedCameraFrontFacing = isSelectedCameraFrontFacing;
                    SelectedCameraName = selectedCameraName;
	                SelectedCameraNameChanged?.Invoke(this, EventArgs.Empty);

                    GridViewer.SetIndicatorStatus(ChangeCameraCommandDefinition.Instance, _isSelectedCameraFrontFacing ? Input.Indicators.IndicatorStatus.On : Input.Indicators.IndicatorStatus.Off);
                }
            }
        }

        #endregion

        #region Slide show

        private bool IsSlideShowPlaying
        {
            get { return _isSlideShowPlaying; }

            set
            {
                lock (_slideshowLockObject)
                {
                    // With fewer than two files the slideshow is forced off. For example,
                    // switching it on in a folder with one photo leaves it off.
                    if (MediaNavigator.Files.Count < 2)
                        value = false;
                    if (_isSlideShowPlaying != value)
                    {
                        _isSlideShowPlaying = value;
                        if (value)
                        {
                            _slideshowCancellation = new CancellationTokenSource();
                            // The first callback passes false, so it does not advance; it only
                            // schedules the first wait.
                            new Task(() => SlideshowTimerCallback(false)).Start();
                        }
                        else
                            _slideshowCancellation.Cancel();
                        
                        GridViewer.SetIndicatorStatus(PlayPauseToggleCommandDefinition.Instance, _isSlideShowPlaying ? Input.Indicators.IndicatorStatus.On : Input.Indicators.IndicatorStatus.Off);
                    }
                }
            }
        }

        #endregion

        #region Constructor

        internal PhotosPlugIn(PhotosPlugInDefinition definition, GridViewer gridViewer)
            : base(definition, gridViewer, new MediaNavigator(true))
        {
            // The photo library source compares names using the grid set's culture.
            _photoFolderSource = ServiceContainer.GlobalInstance.GetService<IMediaFolderSourceProvider>().CreatePhotoLibrarySource(gridViewer.GridSet.CultureInfo.CompareInfo);

            CameraService = ServiceContainer.GlobalInstance.GetService<ICameraService>();
            CameraService.CameraNames.CollectionChanged += HandleCameraNamesChanged;

            // Runs the camera-list check once at start-up, before any change event arrives.
            HandleCameraNamesChanged(this, EventArgs.Empty);
            SetContentToMyPicturesFolder();
        }

        protected override IMediaFolderSource MediaFolderSource => _photoFolderSource;

        protected override AutoContent.AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            // Only the "Photos" auto-content type is served; any other type gets null.
            return autoContentType == "Photos" ? new PhotosAutoContentSource(MediaNavigator) : null;
        }

        #endregion

        #region Commands

        internal void SetContentToMyPicturesFolder()
        {
        MediaNavigator.ChangeFolder(_photoFolderSource.GetFolder(KnownPhotoFolder.MyPictures), CommandExecutionType.DefaultCommand);
        }

        internal void SetContentToSnapshotsFolder()
        {
            MediaNavigator.ChangeFolder(_photoFolderSource.GetFolder(KnownPhotoFolder.Snapshots), CommandExecutionType.DefaultCommand);
        }

        protected override void OnCurrentFolderChanged(object sender, FolderEventArgs args)
        {

            // Moving to another folder always stops the slideshow.
            IsSlideShowPlaying = false;
            foreach (var autoContentSource in _autoContentSources.Values)
            {
                // The cast relies on these sources being PhotosAutoContentSource, the only kind
                // CreateAutoContentSource returns.
                var photosAutoContent = (PhotosAutoContentSource)autoContentSource;
                // RefreshedCurrentFolder becomes the goToFirstPage flag for the auto-content
                // refresh.
                photosAutoContent.InvalidateContent(args.RefreshedCurrentFolder);
            }
        }

        protected override void OnCurrentFileChanged(object sender, FileEventArgs args)
        {
            SetCurrentMedia(new PhotoMediaViewModel(args.MediaFile), args.IsPrevious);
        }

        public FileData CreateAttachment()
        {
            var photo = CurrentMedia as PhotoMediaViewModel;
            // Finds the file at the current photo's path and returns its content passed through
            // the EXIF importer, or null when no file matches.
            return MediaNavigator.Files.Where(f => f.FullPath == photo.ImagePath).Select(f => FileData.FromStream(f.Name, ServiceContainer.GlobalInstance.GetService<IExifImporter>().ImportExif(f.Read()), false)).FirstOrDefault();
        }

        internal void DeletePhoto()
        {
            var photo = CurrentMedia as PhotoMediaViewModel;
            var file = MediaNavigator.Files.Where(f => f.FullPath == photo.ImagePath).FirstOrDefault();
            if (file != null)
            {
                // The count is read before the delete. Removing the last photo in a folder leaves
                // the folder by going up to the parent or, at the top, to My Pictures; otherwise
                // the photo list is refreshed.
                var onlyPhotoInFolder = MediaNavigator.Files.Count == 1;
                file.Delete();
                if (onlyPhotoInFolder)
                {
                    if (MediaNavigator.HasParent)
                        MediaNavigator.OpenParentFolder(true);
                    else
                        SetContentToMyPicturesFolder();
                }
                else
                    MediaNavigator.RefreshPhotos(true);
            }
        }

        /// <summary>
        /// Stepping by hand stops the slideshow, here and in PreviousPhoto.
        /// </summary>
        internal void NextPhoto()
        {
            IsSlideShowPlaying = false;
            MediaNavigator.GoToNextFile();
        }

        internal void PreviousPhoto()
        {
            IsSlideShowPlaying = false;
            MediaNavigator.GoToPreviousFile();
        }

        internal void ToggleSlideShow(ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => IsSlideShowPlaying, (v) => IsSlideShowPlaying = v, action);
        }

        /// <summary>
        /// The flag check and the advance happen under the slideshow lock, and the token captured
        /// there belongs to this chain's source. Restarting therefore creates a new source without
        /// reviving a cancelled chain.
        /// </summary>
        private void SlideshowTimerCallback(bool moveToNextSlide)
        {
            var continueTimer = false;
            CancellationToken cancellationToken;
            lock (_slideshowLockObject)
            {
                cancellationToken = _slideshowCancellation.Token;
                continueTimer = _isSlideShowPlaying && !_disposed;
                if (continueTimer && moveToNextSlide)
                    MediaNavigator.GoToNextFile();
            }

            if (continueTimer)
            {
                const int msTimeout = 3000;
                // Each slide is shown for 3000 ms. A cancelled delay skips the continuation, which
                // ends the chain.
                Task.Delay(msTimeout, cancellationToken).ContinueWith(t => SlideshowTimerCallback(true),
                    TaskContinuationOptions.NotOnFaulted |
                    TaskContinuationOptions.NotOnCanceled |
                    TaskContinuationOptions.ExecuteSynchronously);
            }
        }
        #endregion

        public override void OnAutoContentSelected(CellContentBase cellContent, CancellationToken? cancellationToken = null)
        {
            IsSlideShowPlaying = false;
            base.OnAutoContentSelected(cellContent, cancellationToken);
        }

        public void TakeSnapshot()
        {
            // Takes the picture, saves it to Snapshots, then raises SnapshotTaken. Does nothing if
            // the camera has gone by then.
            Func<Task> takeSnapshotAction = async () =>
            {
                var camera = LiveCamera;
                if (camera == null)
                    return;

                var photo = await camera.SnapShot();
                SavePhoto(KnownPhotoFolder.Snapshots, photo);
                _snapshotTaken?.Invoke(this, EventArgs.Empty);
            };

            Action takeSnapshotActionWithDelay = () =>
            {

                // Waits one second, then runs the snapshot on the UI thread through the
                // dispatcher.
                Task.Factory.StartNew(() => Task.Delay(1000).ContinueWith((_) => { ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => takeSnapshotAction()); }));

            };
            
            // If the camera has been available for more than 0.5 s, the snapshot runs and this
            // call blocks until it finishes. A newer camera gets the delayed version, and with no
            // camera the delayed version is queued for DelayedActions.
            lock (_cameraLockObject)
            {
                if (LiveCamera != null)
                {
                    if (DateTime.Now - _timeLiveCameraBecameAvailable > TimeSpan.FromSeconds(0.5))
                    {
                        takeSnapshotAction().Wait();
                    }
                    else
                        takeSnapshotActionWithDelay();
                }
                else
                    _queuedCameraActions.Add(takeSnapshotActionWithDelay);
            }
        }

        public void SavePhoto(KnownPhotoFolder folder, FileData photo)
        {
            // A null or empty photo is ignored. After a save the photo list is refreshed with
            // false.
            if (photo != null && photo.HasContent)
            {
                _photoFolderSource.SavePhoto(folder, photo);
                MediaNavigator.RefreshPhotos(false);
            }
        }

        public void ChangeCamera(ToggleAction toggleAction)
        {
            // Toggle flips the current facing; On selects the front camera and Off the other one.
            if (toggleAction == ToggleAction.Toggle)
                IsFrontCamera = !IsFrontCamera;
            else
                IsFrontCamera = (toggleAction == ToggleAction.On);
        }

        protected override void OnComputerSettingsChanged()
        {
                // Assigning the current value again resolves the camera name from the updated
                // settings. That fires the change event only if the settings changed it.
                var isFrontCamera = IsFrontCamera;
                IsFrontCamera = isFrontCamera;

            base.OnComputerSettingsChanged();
        }

        private void HandleCameraNamesChanged(object sender, EventArgs e)
        {
            // When the selected camera disappears from the list, the selection falls back to the
            // non-front camera.
            if (!CameraService.CameraNames.Contains(SelectedCameraName))
                IsFrontCamera = false;
        }

        protected override void OnDispose()
        {

            CameraService.CameraNames.CollectionChanged -= HandleCameraNamesChanged;
            // The running slideshow chain sees this flag at its next tick and stops.
            _disposed = true;
            base.OnDispose();
        }
    }
}
