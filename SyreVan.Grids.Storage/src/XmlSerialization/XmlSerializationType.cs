/*
 * Says how a member is serialised: as an attribute, element, array, text or external file, or
 * None.
 */
using System;
namespace SyreVan.Grids.Storage.XmlSerialization
{
    internal enum XmlSerializationType
    {
        None,
        Attribute,
        Element,
        Array,
        Text,
        ExternalFile,
    }
}
