/*
 * Describes one cell on a grid by its top-left column X, its row Y and its spans, together with
 * its content, visibility and scan block. It lists the images and embedded files its content
 * refers to and labels command files with a one-based cell position. HitTest checks whether a grid
 * position falls inside the spanned area.
 */
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Translation;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class Cell : KeepsUnknownNodesBase, IExternalFileHierarchy
	{
		public const int ScanBlockLimit = 8;

		[XmlAttribute]
		public int X { get; set; }

		[XmlAttribute]
		public int Y { get; set; }

		[XmlAttribute]
        public int ColumnSpan { get; set; }

		[XmlAttribute]
		public int RowSpan { get; set; }

		/// <summary>
		/// Inclusive bound: X 2 with ColumnSpan 3 covers columns 2 to 4, so LastColumn is 4.
		/// </summary>
		[XmlIgnore]
		public int LastColumn { get { return X + ColumnSpan - 1; } }
		[XmlIgnore]
		public int LastRow { get { return Y + RowSpan - 1; } }

		[XmlIgnore]
		public Int32Rect Bounds
		{
			get { return new Int32Rect(X, Y, ColumnSpan, RowSpan); }
		}

		[XmlAttribute]
		public int ScanBlock { get; set; }

		public CellVisibility Visibility { get; set; }

		public CellContentModel Content { get; set; }

		public Cell()
		{
			// Spans of 1 make LastColumn equal X and LastRow equal Y.
			ColumnSpan = 1;
			RowSpan = 1;
			ScanBlock = 1;
			Content = new CellContentModel();
		}

		/// <summary>
		/// Uses the zero-based position, for example "2-3", and ignores the index argument.
		/// </summary>
		string IExternalFileHierarchy.GetPathComponent(int? index)
		{
			return X + "-" + Y; 
		}

		public IEnumerable<GridImage> GetImages()
		{
			// The image is yielded without a null check of its own; Grid.GetImages drops null
			// images later.
			if (Content.CaptionAndImage != null)
			{
				yield return Content.CaptionAndImage.Image;
			}

			if (Content.Commands != null)
			{
				foreach (var command in Content.Commands.GetImages())
				{
					yield return command;
				}
			}
		}

		public IEnumerable<EmbeddedFileData> GetFiles()
		{
			// Unlike GetImages, this checks both the image and its file for null before wrapping
			// the file.
			if (Content.CaptionAndImage != null && Content.CaptionAndImage.Image != null && Content.CaptionAndImage.Image.File != null)
			{
				yield return new EmbeddedFileData(Content.CaptionAndImage.Image.File);
			}

			if (Content.Commands != null)
			{
				foreach (var file in Content.Commands.GetFiles())
				{
					// Adds one to each coordinate so the label is one-based: the cell at X 0, Y 2
					// is labelled Cell (1, 3).
					yield return EmbeddedFileData.Combine(file, string.Format(StringTranslator.T("Cell ({0}, {1})", "Grid Set Report"), X + 1, Y + 1));
				}
			}
		}

		public bool HitTest(int x, int y)
		{
			// Both bounds are inclusive, so with X 2 and ColumnSpan 1 only x 2 hits.
			if (X <= x && LastColumn >= x && Y <= y && LastRow >= y)
				return true;
			return false;
		}
	}
}
