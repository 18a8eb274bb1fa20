/*
 * Wraps one media file as a photo item, exposing its path and a symbol that is built on the first
 * read of Image and then cached. Without a file, Image loads a default JPEG embedded in the
 * assembly under this class's namespace. Create uses such a file-less item as the sample inside a
 * media live cell.
 */
using System;
using System.Reflection;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.IO;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
	public class PhotoMediaViewModel : MediaItemViewModel
	{
		private readonly IMediaFile _mediaFile;
		private ISymbol _image;

		public String ImagePath
		{
			get { return _mediaFile?.FullPath; }
		}

		public ISymbol Image
		{
			get {
				// Both branches store into _image, so the resource read or GetSymbol call happens
				// at most once per instance.
				if (_image == null)
				{
					if (_mediaFile == null)
					{
						using (var sr = typeof(PhotoMediaViewModel).GetTypeInfo().Assembly.GetManifestResourceStream(typeof(PhotoMediaViewModel).Namespace + ".DefaultPhoto.jpg"))
						{
							_image = new DataSymbol(StreamUtility.ToBytes(sr), ".jpg");
						}
					}
					else
					{
						_image = _mediaFile.GetSymbol();
					}
				}
				return _image;
			}
		}

		public PhotoMediaViewModel(IMediaFile mediaFile)
		{
			_mediaFile = mediaFile;
		}

		public static LiveCellContentViewModel Create(PhotosPlugIn plugIn, LiveCellFabricationParameters parameters)
		{
			return new MediaLiveCellViewModel(plugIn, "Photos", new LibrarySymbol("[GRID3X]photo.wmf"), new PhotoMediaViewModel(null), parameters.Style, parameters.Commands,
				parameters.Model?.CaptionAndImage);
		}
	}
}
