/*
 * Converts a phrase link document to and from a phraselinkcollection element holding one
 * phraselink child per link.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.PhraseLinking.Serialization
{
  internal class PhraseLinkDocumentSerializer : StorageSerializerBase<PhraseLinkDocument>
  {
    private static class XmlConstants
    {
      public const string PhraseLink = "phraselink";
    }

    private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;

    public override string ElementName => "phraselinkcollection";

    public PhraseLinkDocumentSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer)
    {
      _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
    }
    protected override PhraseLinkDocument DeserializeInternal(XElement element)
    {
      var result = new PhraseLinkDocument();
      // Pictures are loaded through a child serializer folder named Phrase Link Pictures, created
      // once and shared by every link.
      var serializer = new PhraseLinkSerializer(_localStorageSaveableDataSerializer.CreateChildSerializerFolder("Phrase Link Pictures"));

      // Only direct phraselink children are read; any other child elements are ignored.
      foreach (var childElement in element.Elements(XmlConstants.PhraseLink))
      {
        result.PhraseLinks.Add(serializer.DeserializeDirect(childElement));
      }

      return result;
    }

    protected override void SerializeInternal(PhraseLinkDocument value, XElement element)
    {
      // First replace nodes so we don't need to handle updating existing ones
      element.ReplaceNodes(string.Empty);

      // Links are written in list order, and writing needs no data serializer, so a parameterless
      // PhraseLinkSerializer is enough for each.
      foreach (var phraseLink in value.PhraseLinks)
      {
        element.Add(new PhraseLinkSerializer().Serialize(phraseLink));
      }
    }
  }
}
