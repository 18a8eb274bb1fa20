namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
    /// <summary>
    /// A writer of a bare value: the caller writes the element around it (unlike the writers that
    /// write their own element, such as <see cref="CustomXmlWriterBase"/>).
    /// </summary>
    public interface ICustomXmlValueWriter : ICustomXmlWriter
    {
    }
}
