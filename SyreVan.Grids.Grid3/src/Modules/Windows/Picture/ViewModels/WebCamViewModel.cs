/*
 * Drives the camera tab of the picture browser. It mirrors the camera service's device list into
 * CameraNames and picks a preferred camera. It shows the selected camera's live bitmap only while
 * the tab is selected. Selecting the tab or changing camera starts capture; deselecting or
 * disposing stops it. An acquired camera is released before another is taken. The capture command
 * snapshots a frame, inserts it first in Items, selects it and passes it on as if double-clicked.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Grids.Storage.Common;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Services;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    public class WebCamViewModel : BrowserTabViewModelBase
    {
        private readonly ICameraService _desktopCameraService;
        private readonly bool _defaultToFrontFacing;
        private readonly int _maxImageSize;
        /// <summary>
        /// Capture starts only while this is true, so a tab that is not shown acquires no camera.
        /// </summary>
        private bool _isSelectedTab;

        private NameValueViewModel<string> _selectedCameraName;
        private ICamera _selectedCamera;
        private object _webCamImage;
        private ICommand _captureCommand;

        public WebCamViewModel(BrowserWindowViewModelBase window, bool defaultToFrontFacing, int maxImageSize)
            : base(window)
        {
            _desktopCameraService = ServiceContainer.GlobalInstance.GetService<ICameraService>();
            _defaultToFrontFacing = defaultToFrontFacing;
            _maxImageSize = maxImageSize;

            // Keeps CameraNames in step with device changes. The direct call below does the first
            // fill, with null event args, which the handler never reads.
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(
                h => _desktopCameraService.CameraNames.CollectionChanged += h,
                h => _desktopCameraService.CameraNames.CollectionChanged -= h,
                HandleCamerasCollectionChanged);

            HandleCamerasCollectionChanged(this, null);
        }

        private void HandleCamerasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var knownHardwareNames = ServiceContainer.GlobalInstance.GetService<IKnownHardware>();
            // Lists each new device once, with a display name looked up from known hardware.
            // ToList takes a snapshot of the difference before CameraNames changes.
            foreach (var noCam in _desktopCameraService.CameraNames
                                        .Except(CameraNames.Select(c => c.Value))
                                        .ToList()
                                        .Select(c=>new NameValueViewModel<string>(c, knownHardwareNames.Get(c, KnownHardwareType.WebCamera, c))))
                CameraNames.Add(noCam);

            foreach (var extraCam in CameraNames.Where(c => !_desktopCameraService.CameraNames.Contains(c.Value)).ToList())
                CameraNames.Remove(extraCam);

            // Clearing the selection of a device that has gone runs StartCapture, which does
            // nothing while the name is null.
            if (!CameraNames.Contains(_selectedCameraName))
                SelectedCameraName = null;

            if (IsCamerasAvailable && _selectedCameraName == null)
            {
                var preferredCameraName = GridApp.ComputerSettings.GeneralSettings.GetCameraName(_defaultToFrontFacing);
                // Prefers the stored camera for the requested facing, otherwise the first listed;
                // setting it starts capture if the tab is selected.
                SelectedCameraName = CameraNames.FirstOrDefault(c => c.Value == preferredCameraName) ?? CameraNames.FirstOrDefault();
            }

            NotifyOfPropertyChange(nameof(IsCameraSettingsAvailable));
            NotifyOfPropertyChange(nameof(IsCamerasAvailable));
        }

        public override string Name
        {
            get { return StringTranslator.T("Camera", "Picture Browser Window"); }
        }

        public override bool CanScroll
        {
            get { return false; }
        }

        public NameValueViewModel<string> SelectedCameraName
        {
            get { return _selectedCameraName; }
            set
            {
                _selectedCameraName = value;
                NotifyOfPropertyChange(nameof(SelectedCameraName));

                StartCapture();
            }
        }

        [DependsOn(nameof(SelectedCameraName))]
        public double SelectedCameraTransformX
        {
            get
            {
                // -1 only for the camera named as front-facing; 1 otherwise, including when
                // nothing is selected.
                return (SelectedCameraName?.Value == GridApp.ComputerSettings.GeneralSettings.FrontFacingCameraName) ? -1 : 1;
            }
        }

        public bool IsCamerasAvailable
        {
            get { return CameraNames.Count > 0; }
        }

        private void StartCapture()
        {
            if (_isSelectedTab && _selectedCameraName!=null)
            {
                // A camera already held is released first. StopCapture hands this method to
                // Dispose as its callback, and when it re-enters, _selectedCamera is null, so that
                // pass acquires the new camera.
                if (_selectedCamera != null)
                {
                    StopCapture(StartCapture);
                    return;
                }

                _selectedCamera = _desktopCameraService.AcquireCamera(_selectedCameraName.Value);
                
                if(_selectedCamera!=null)
                    WebCamImage = _selectedCamera.BitmapSource;
            }
        }

        private void StopCapture(Action continueWith)
        {
            if (_selectedCamera != null)
            {
                // Cleared before disposal so the view stops showing the old camera's bitmap.
                WebCamImage = null;
                _selectedCamera.Dispose(continueWith);
                _selectedCamera = null;
            }
        }

        public override void OnTabSelected()
        {
            _isSelectedTab = true;
            StartCapture();

            base.OnTabSelected();
        }

        public override void OnTabDeselected()
        {
            _isSelectedTab = false;
            StopCapture(null);

            base.OnTabDeselected();
        }

        protected override void OnDispose()
        {
            StopCapture(null);

            base.OnDispose();
        }

        public object WebCamImage
        {
            get { return _webCamImage; }
            private set
            {
                _webCamImage = value;
                NotifyOfPropertyChange(nameof(WebCamImage));
            }
        }

        public ICommand CaptureCommand => _captureCommand ??= new RelayCommand(async () => await CaptureWebCamPicture());

        private async Task CaptureWebCamPicture()
        {
            // With no camera held, or a snapshot without content, nothing is added.
            var result = _selectedCamera == null ? null : await _selectedCamera.SnapShot(_maxImageSize);
            if (result?.HasContent == true)
            {
                // The snapshot becomes a data symbol named snapshot.jpg with no search source,
                // labelled with the translated captured-pictures text.
                var picture = new PictureSearchResultViewModel(new PictureSearchResult(null,
                        new DataSymbol(result.Data, "snapshot.jpg"), null),StringTranslator.T("Captured pictures", "Picture Browser Window"));
                Items.Insert(0, picture);
                SelectedItem = picture;

                // Treating the new picture as double-clicked sends it down the same path as
                // choosing an item by hand.
                HandleItemDoubleClicked(this, new ValueEventArgs<SearchResultViewModelBase>(picture));
            }
        }

        public override ViewModelBase AdditionalButtons => null;
        public bool IsCameraSettingsAvailable => CameraNames.Count > 1;
        public ObservableCollection<NameValueViewModel<string>> CameraNames { get; } = [];
    }
}
