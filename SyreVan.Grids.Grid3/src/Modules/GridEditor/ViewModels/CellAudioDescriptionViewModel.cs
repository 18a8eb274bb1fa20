/*
 * Edits the audio description of one cell, with the cell content's CaptionAndImageContent as the
 * described object. It shows the stored description, or the content's fallback when that is null
 * or empty. It takes its column and row from the cell, so TabIndex follows the cell layout.
 */
using SyreVan.Grids.Grid3.Framework.Speech;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    public class CellAudioDescriptionViewModel : AudioDescriptionViewModel
    {
        private readonly EditableCellViewModel _cell;

        public CellAudioDescriptionViewModel(EditableCellViewModel cell, EditableGridViewModel editableGridViewModel) : base(editableGridViewModel, cell.Content.CaptionAndImageContent)
        {
            _cell = cell;
        }

        /// <summary>
        /// Falls back to DefaultAudioDescription whenever the stored value is null or empty.
        /// </summary>
        public override string AudioDescription => !string.IsNullOrEmpty(AudioDescriptionObject.AudioDescription) ? AudioDescriptionObject.AudioDescription : DefaultAudioDescription;

        public override string DefaultAudioDescription => _cell.Content.FallbackAudioDescription;

        public override int Column { get => _cell.Column; set { } }
        public override int Row { get => _cell.Row; set { } }
    }
}
