using System;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Storage.XmlSerialization;

public static class CustomXmlSerializerOverrides
{
    public static ICustomXmlWriter GetCustomSerializer(Type type, string elementName, bool isRootElement)
    {
        // Text -> the default text serializer
        if (type == typeof(TextBase))
            return new TextBaseSerializer(elementName, isRootElement);

        // Commands -> the default command serializer
        if (type == typeof(Command))
            return new CommandSerializer(elementName, isRootElement);

        // Document -> The document serializer
        if (type == typeof(Document))
            return new DocumentSerializer(elementName, isRootElement);

        // Grid cell parameters -> from the cell types context 
        if (type == typeof(CellParameters))
            return new CellParametersSerializer(elementName, isRootElement);

        // no luck
        return null;
    }
}
