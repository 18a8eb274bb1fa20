/*
 * Maps one PhraseLink to a phraselink element with original, replacement and picture children,
 * using GridImageSerializer to turn the picture into and out of a string.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Grids.Serialization;
using System;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.PhraseLinking.Serialization
{
  internal class PhraseLinkSerializer : StorageSerializerBase<PhraseLink>
  {
    private static class XmlConstants
    {
      public const string Original = "original";
      public const string Replacement = "replacement";
      public const string Picture = "picture";
    }

    private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;

    public override string ElementName => "phraselink";

    /// <summary>
    /// Instances from this constructor can serialize but not deserialize, since reading pictures
    /// needs the data serializer.
    /// </summary>
    public PhraseLinkSerializer()
    {
    }

    public PhraseLinkSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer)
    {
      _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
    }
    protected override PhraseLink DeserializeInternal(XElement element)
    {
      // Stops the parameterless-constructor case, where no loader exists for picture files.
      if (_localStorageSaveableDataSerializer == null)
        throw new InvalidOperationException("Serializer must be initialized before calling Deserialize.");

      // Missing child elements read as empty strings, so an empty picture string still goes
      // through GridImageSerializer.
      return new PhraseLink
      {
        Original = element.GetElementStringValue(XmlConstants.Original, ""),
        Replacement = element.GetElementStringValue(XmlConstants.Replacement, ""),
        Picture = GridImageSerializer.Deserialize(element.GetElementStringValue(XmlConstants.Picture, ""), _localStorageSaveableDataSerializer.LoadFile)
      };
    }

    protected override void SerializeInternal(PhraseLink value, XElement element)
    {
      element.ReplaceElementValue(XmlConstants.Original, value.Original);
      element.ReplaceElementValue(XmlConstants.Replacement, value.Replacement);
      // The picture is written with an identity mapping passed to GridImageSerializer.
      element.ReplaceElementValue(XmlConstants.Picture, GridImageSerializer.Serialize(value.Picture, x=> x));
    }
  }
}
