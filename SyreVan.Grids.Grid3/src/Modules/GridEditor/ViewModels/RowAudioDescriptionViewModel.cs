/*
 * Gives a grid row an audio description, falling back to a numbered default when the row's own
 * text is null or empty. The row's header cell is drawn as a tab with a fixed colour.
 */
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
	public class RowAudioDescriptionViewModel : AudioDescriptionViewModel, IHasCellBackgroundShape
	{
		public override int Row
		{
			// The index is always recomputed from the row's position in the grid's row
			// definitions, so the setter discards any assignment.
			get => _editableGridViewModel.RowDefinitions.IndexOf((GridViewer.ViewModels.RowDefinitionViewModel)AudioDescriptionObject);
			set { }
		}

		public RowAudioDescriptionViewModel(GridViewer.ViewModels.RowDefinitionViewModel row,
		                                    EditableGridViewModel editableGridViewModel)
			: base(editableGridViewModel, row)
		{
		}

		public override string AudioDescription
		{
			get =>
				string.IsNullOrEmpty(AudioDescriptionObject.AudioDescription)
					? DefaultAudioDescription
					: AudioDescriptionObject.AudioDescription;
		}

		/// <summary>
		/// The zero-based index is shifted by one, so index 0 yields the fallback for row 1.
		/// </summary>
		public override string DefaultAudioDescription => FallbackAudioDescriptions.GetFallbackRowDescription(Row + 1);

		#region IHasCellBackgroundShape

		public CellBackgroundShape Shape => CellBackgroundShape.Tabs;

		public Color BackgroundColor => Color.FromHtmlColor("#F3F8F8FF");

		#endregion IHasCellBackgroundShape
	}
}
