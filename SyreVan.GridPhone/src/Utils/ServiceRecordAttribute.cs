/*
 * Service discovery attribute IDs. They are not declared in numeric order, and Enum.GetValues
 * returns them sorted by value, so there ServiceName (0x0100) comes before VersionNumberList
 * (0x0200).
 */
namespace SyreVan.GridPhone.Utils
{
    /// <summary>
    /// Service Record Attribute
    /// </summary>
    public enum ServiceRecordAttribute
    {

        ServiceRecordHandle = 0x0000,
        ServiceClassIDList = 0x0001,
        ServiceRecordState = 0x0002,
        ServiceID = 0x0003,
        ProtocolDescriptorList = 0x0004,
        BrowseGroupList = 0x0005,
        LanguageBasedAttributeIDList = 0x0006,
        ServiceInfoTimeToLive = 0x0007,
        ServiceAvailability = 0x0008,
        BluetoothProfileDescriptorList = 0x0009,
        DocumentationURL = 0x000A,
        ClientExecutableURL = 0x000B,
        IconURL = 0x000C,
        VersionNumberList = 0x0200,
        ServiceDatabaseState = 0x0201,
        ServiceName = 0x0100,
    }
}
