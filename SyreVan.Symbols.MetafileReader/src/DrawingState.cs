using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.MetafileReader.Records.Wmf;

namespace SyreVan.Symbols.MetafileReader
{
    /// <summary>
    /// The state of the playback device context that a save (SaveDC) keeps: text alignment and colour. The path
    /// and what is known of its records belong to the drawing, and are shared by all saved states.
    /// </summary>
    internal class DrawingState
    {
        private readonly ObjectStore _objectStore;
        private TextAlignmentModes _textAlignment = TextAlignmentModes.TA_NOUPDATECP;
        private Color _textColor = Colors.Black;

        public DrawingState(ObjectStore objectStore)
        {
            _objectStore = objectStore;
            PathBuilder = new PathBuilder();
        }

        public PathBuilder PathBuilder { get; }

        public List<RecordBase> PathBuilderRecords => PathBuilder.Records;

        /// <summary>Whether the path has been drawn.</summary>
        public bool PathBuilderDrawn
        {
            get => PathBuilder.Drawn;
            set => PathBuilder.Drawn = value;
        }

        /// <summary>Whether the path has been made the clip.</summary>
        public bool PathBuilderClipped
        {
            get => PathBuilder.Clipped;
            set => PathBuilder.Clipped = value;
        }

        public TextAlignmentModes GetTextAlignment() => _textAlignment;

        /// <summary>Sets the text alignment; a record that sets the alignment already in force is unused.</summary>
        public void SetTextAlignment(TextAlignmentModes textAlignment, RecordBase record)
        {
            if (textAlignment == _textAlignment)
                _objectStore.AddUnusedRecord(record);
            else
                _textAlignment = textAlignment;
        }

        public Color GetTextColor() => _textColor;

        /// <summary>Sets the text colour; a record that sets the colour already in force is unused.</summary>
        public void SetTextColor(Color textColor, RecordBase record)
        {
            if (textColor == _textColor)
                _objectStore.AddUnusedRecord(record);
            else
                _textColor = textColor;
        }

        public DrawingState Clone() => (DrawingState)MemberwiseClone();
    }
}
