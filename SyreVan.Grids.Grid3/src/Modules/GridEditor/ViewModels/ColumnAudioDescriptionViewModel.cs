/*
 * Edits the audio description of a column header, with the column definition itself as the
 * described object. Its column is the definition's position in the grid's ColumnDefinitions. Its
 * row stays -1, so TabIndex places it in the header row. It also supplies a column-shaped
 * background in a fixed colour.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    public class ColumnAudioDescriptionViewModel : AudioDescriptionViewModel, IHasCellBackgroundShape
    {
        public ColumnAudioDescriptionViewModel(ColumnDefinitionViewModel column, EditableGridViewModel editableGridViewModel) : base(editableGridViewModel, column)
        {
        }

        public override string AudioDescription => !string.IsNullOrEmpty(AudioDescriptionObject.AudioDescription) ? AudioDescriptionObject.AudioDescription : DefaultAudioDescription;

        /// <summary>
        /// Adds one to the zero-based index, so the first column passes 1.
        /// </summary>
        public override string DefaultAudioDescription => FallbackAudioDescriptions.GetFallbackColumnDescription(Column + 1);

        /// <summary>
        /// Looked up on every read, so the value follows columns as they are inserted or reordered.
        /// </summary>
        public override int Column { get => _editableGridViewModel.ColumnDefinitions.IndexOf(AudioDescriptionObject as ColumnDefinitionViewModel); set { } }

        public CellBackgroundShape Shape => CellBackgroundShape.Column;
        public Color BackgroundColor => Color.FromHtmlColor("#F3F8F8FF");
    }
}
