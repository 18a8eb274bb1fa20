/*
 * Holds a cell's caption, a spoken description and an image, and every property setter rejects
 * null. The description field keeps a value only when it differs from the caption: both setters
 * route through one helper that stores an empty string when the two match. The getter falls back
 * to the caption only when the field is null, and only the three-argument constructor can leave it
 * null.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class CaptionAndImageCellContent : KeepsUnknownNodesBase
	{
		private string _caption;
		private string _audioDescription;

		private GridImage _image;

		public string Caption
		{
			get { return _caption; }

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// Passes the current AudioDescription along, so a description that now equals the
				// new caption is cleared.
				SetCaptionAndAudioDescription(value, AudioDescription);
			}
		}

		public string AudioDescription
		{
			// An empty stored description is returned as it is; only null falls back to the
			// caption.
			get { return _audioDescription ?? _caption; }

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				
				SetCaptionAndAudioDescription(_caption, value);
			}
		}

		private void SetCaptionAndAudioDescription(string caption, string audioDescription)
		{
			_caption = caption;
			// With caption "Hi", setting the description to "Hi" stores "", so AudioDescription
			// then returns "" rather than "Hi".
			_audioDescription = audioDescription == caption ? string.Empty : audioDescription;
		}

		public GridImage Image
		{
			get { return _image; }

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				_image = value;
			}
		}

		public CaptionAndImageCellContent()
		{
			_caption = string.Empty;
			_audioDescription = string.Empty;
			_image = new GridImage();
		}

		public CaptionAndImageCellContent(string caption, string audioDescription, GridImage image = null)
		{
			_caption = caption;
			// Stores both values as given, skipping the setters' null checks and the matching
			// rule.
			_audioDescription = audioDescription;
			_image = image ?? new GridImage();
		}

		public override bool Equals(object obj)
		{
			var other = obj as CaptionAndImageCellContent;
			if (other == null)
			{
				return false;
			}

			// Compares fields, not property values, so a null description and one equal to the
			// caption count as different.
			return Equals(_caption, other._caption) &&
			       Equals(_audioDescription, other._audioDescription) &&
			       Equals(_image, other._image);
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.HashObjects(_caption, _audioDescription, _image);
		}
	}
}
