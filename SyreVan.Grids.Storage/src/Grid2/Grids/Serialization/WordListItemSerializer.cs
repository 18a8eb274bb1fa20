/*
 * Maps one word-list entry to a "word" element with text, picture, sound and a speech-with-media
 * flag. Reading needs the data serializer to load picture files, so it throws if the serializer
 * was built without one. Writing does not touch that serializer. Picture strings are converted
 * through GridImageSerializer in both directions.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class WordListItemSerializer : StorageSerializerBase<WordListItem>
    {
        private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;
        
        public override string ElementName => "word";

        /// <summary>
        /// This constructor leaves no data serializer, so the instance can write but not read.
        /// </summary>
        public WordListItemSerializer()
            : this(null)
        {
        }

        public WordListItemSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer)
        {
            _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
        }

        protected override WordListItem DeserializeInternal(XElement element)
        {
            // Reading fails here rather than later, when the picture load would need the
            // serializer.
            if (_localStorageSaveableDataSerializer == null)
            {
                throw new InvalidOperationException($"{nameof(WordListItemSerializer)} must be initialized before calling Deserialize.");
            }

            return new WordListItem
            {
                Text = element.GetElementStringValue(XmlConstants.Text, string.Empty),
                Image = GridImageSerializer.Deserialize(element.GetElementStringValue(XmlConstants.Picture, string.Empty), _localStorageSaveableDataSerializer.LoadFile),
                Media = element.GetElementStringValue(XmlConstants.Media, string.Empty),
                SyntheticSpeechAndMedia = element.GetElementBoolValue(XmlConstants.SyntheticSpeechAndMedia, true)
            };
        }

        protected override void SerializeInternal(WordListItem value, XElement element)
        {
            // The text goes into CDATA so markup characters are stored as-is.
            element.ReplaceElementContent(XmlConstants.Text, new XCData(value.Text), false);
            // A file name is written as the part after its first '-', e.g. "12-apple.png" becomes
            // "apple.png"; a name with no '-' makes the index 1 lookup throw.
            element.ReplaceElementValue(XmlConstants.Picture, GridImageSerializer.Serialize(value.Image, x => x.Split('-')[1]));
            element.ReplaceElementValue(XmlConstants.Media, value.Media);
            element.ReplaceElementValue(XmlConstants.SyntheticSpeechAndMedia, value.SyntheticSpeechAndMedia, false);
        }

        private static class XmlConstants
        {
            public const string Text = "wordtext";
            public const string Picture = "picturefile";
            public const string Media = "soundfile";
            public const string SyntheticSpeechAndMedia = "ttsandmedia";
        }
    }
}
