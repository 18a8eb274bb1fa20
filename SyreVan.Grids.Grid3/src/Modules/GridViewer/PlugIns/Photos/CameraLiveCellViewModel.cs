/*
 * Shows the photos plug-in's live camera feed in a grid cell. The live camera is stored on the
 * plug-in and shared. The private Camera getter acquires it from the plug-in's camera service on
 * first read. A change of selected camera name disposes it and passes OnCameraChanged along, so a
 * later read acquires the newly selected camera. With a null plug-in, every camera property falls
 * back to an empty value and no plug-in event is wired.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
	public class CameraLiveCellViewModel : LiveCellContentViewModel, ISnapshotTaker
	{
		private readonly PhotosPlugIn _plugIn;
		/// <summary>
		/// Subscriptions are forwarded to the plug-in's own SnapshotTaken event, so raising it is
		/// the plug-in's job; with no plug-in, handlers are dropped.
		/// </summary>
		public event EventHandler SnapshotTaken
		{
			add { if (_plugIn != null) _plugIn.SnapshotTaken += value; }
			remove { if (_plugIn != null) _plugIn.SnapshotTaken -= value; }
		}

		public Double CameraTransformX
		{
			// Returns -1 only when a plug-in exists and reports a front camera, and 1 otherwise,
			// including when there is no plug-in.
			get { return _plugIn == null || !_plugIn.IsFrontCamera ? 1 : -1; }
		}

		public static LiveCellContentViewModel Create(PhotosPlugIn plugIn, LiveCellFabricationParameters parameters)
		{
			// Model may be null, in which case the caption-and-image content passed on is null.
			return new CameraLiveCellViewModel(plugIn, parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage);
		}

		private readonly ISymbol _noActiveCameraSymbol = new LibrarySymbol("[GRID3X]camera.wmf");

		public CameraLiveCellViewModel(PhotosPlugIn plugIn, CellStyleContentViewModel styleContent, ICellCommandsContentViewModel commandsContent, CaptionAndImageCellContent captionAndImageContent) :
            base("Camera", null, CellBackgroundShape.Square, styleContent, commandsContent, new CellFixedCaptionAndImageContentViewModel(captionAndImageContent), null)
		{
			_plugIn = plugIn;
			if (_plugIn != null)
			{
				_plugIn.SelectedCameraNameChanged += HandleCameraNameChanged;
				// Runs the handler once at construction so the cell starts from the currently
				// selected camera instead of waiting for the first name change.
				HandleCameraNameChanged(plugIn, EventArgs.Empty);
			}
		}

		void HandleCameraNameChanged(Object sender, EventArgs e)
		{
			_plugIn.DisposeLiveCamera(OnCameraChanged);
		}

		private void OnCameraChanged()
		{
			this.NotifyOfPropertyChange("NoActiveCameraSymbol");
			this.NotifyOfPropertyChange("CameraImage");
			this.NotifyOfPropertyChange("CameraTransformX");
		}

		private ICamera Camera
		{
			get
			{
				if (_plugIn == null)
				{
					return null;
				}

				if (_plugIn.LiveCamera == null && _plugIn.SelectedCameraName != null)
				{
					// The acquired camera is stored on the plug-in, so later reads reuse it; a
					// null result leaves LiveCamera null and acquisition is tried again on the
					// next read.
					if ((_plugIn.LiveCamera = _plugIn.CameraService.AcquireCamera(_plugIn.SelectedCameraName)) != null)
					{
						OnCameraChanged();
					}
				}

				return _plugIn.LiveCamera;
			}
		}

		public ISymbol NoActiveCameraSymbol
		{
			// Null when there is no plug-in, so the placeholder shows only when a plug-in exists
			// but no camera could be obtained.
			get { return Camera == null && _plugIn != null ? _noActiveCameraSymbol : null; }
		}

		public Boolean IsEditing
		{
			get { return _plugIn == null; }
		}

		public Object CameraImage
		{
			get { return Camera?.BitmapSource; }
		}

		protected override void OnDispose()
		{
			if (_plugIn != null)
			{
				// Unsubscribes before releasing the camera so that name changes on the plug-in no
				// longer reach this disposed view model.
				_plugIn.SelectedCameraNameChanged -= HandleCameraNameChanged;
				_plugIn.DisposeLiveCamera();
			}

			base.OnDispose();
		}
	}
}
