/*
 * Holds a cell's style overrides as nullable values, together with the name of the style they are
 * based on. CopyPropertiesFrom, Equals and GetHashCode all cover the same eight properties. So a
 * style equals its source right after copying, and equal styles hash alike.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class StyleCellContent : KeepsUnknownNodesBase
	{
		public string BasedOnStyle { get; set; }

		public Color? BackColour { get; set; }

		public Color? TileColour { get; set; }

		public Color? BorderColour { get; set; }

		public Color? FontColour { get; set; }

		public string FontName { get; set; }

		public double? FontSize { get; set; }

		public CellBackgroundShape? BackgroundShape { get; set; }

		/// <summary>
		/// Overwrites every property, nulls included, so a null in the source clears the target's
		/// value. A null sourceStyle throws NullReferenceException.
		/// </summary>
		public void CopyPropertiesFrom(StyleCellContent sourceStyle)
		{
			BasedOnStyle = sourceStyle.BasedOnStyle;
			BackColour = sourceStyle.BackColour;
			TileColour = sourceStyle.TileColour;
			BorderColour = sourceStyle.BorderColour;
			FontColour = sourceStyle.FontColour;
			FontName = sourceStyle.FontName;
			FontSize = sourceStyle.FontSize;
			BackgroundShape = sourceStyle.BackgroundShape;
		}

		public override bool Equals(object obj)
		{
			var other = obj as StyleCellContent;
			if (other == null)
			{
				return false;
			}

			// Nullable values compare by value through object.Equals, so two unset colours are
			// equal.
			return Equals(BasedOnStyle, other.BasedOnStyle) &&
			       Equals(BackColour, other.BackColour) &&
			       Equals(TileColour, other.TileColour) &&
			       Equals(BorderColour, other.BorderColour) &&
			       Equals(FontColour, other.FontColour) &&
			       Equals(FontName, other.FontName) &&
			       Equals(FontSize, other.FontSize) &&
			       Equals(BackgroundShape, other.BackgroundShape);
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.HashObjects(BasedOnStyle, BackColour, TileColour, BorderColour, FontColour, FontName, FontSize, BackgroundShape);
		}
	}
}
