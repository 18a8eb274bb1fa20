/*
 * Windows access-right bits for opening native files and devices: the single rights and the usual
 * composite masks built from them. Several names share a value, such as FILE_READ_DATA and
 * FILE_LIST_DIRECTORY, so ToString may print either name.
 */
namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    [System.Flags]
    public enum NativeFileAccess : uint
    {
        AccessSystemSecurity = 0x1000000,
        MaximumAllowed = 0x2000000,
        Delete = 0x10000,
        ReadControl = 0x20000,
        WriteDAC = 0x40000,
        WriteOwner = 0x80000,
        Synchronize = 0x100000,

        StandardRightsRequired = 0xf0000,
        StandardRightsRead = ReadControl,
        StandardRightsWrite = ReadControl,
        StandardRightsExecute = ReadControl,
        StandardRightsAll = 0x1f0000,
        SpecificRightsAll = 0xffff,
        FILE_READ_DATA = 0x0001,
        FILE_LIST_DIRECTORY = 0x0001,
        FILE_WRITE_DATA = 0x0002,
        FILE_ADD_FILE = 0x0002,
        FILE_APPEND_DATA = 0x0004,
        FILE_ADD_SUBDIRECTORY = 0x0004,
        FILE_CREATE_PIPE_INSTANCE = 0x0004,
        FILE_READ_EA = 0x0008,
        FILE_WRITE_EA = 0x0010,
        FILE_EXECUTE = 0x0020,
        FILE_TRAVERSE = 0x0020,
        FILE_DELETE_CHILD = 0x0040,
        FILE_READ_ATTRIBUTES = 0x0080,
        FILE_WRITE_ATTRIBUTES = 0x0100,
        GenericRead = 0x80000000,
        GenericWrite = 0x40000000,
        GenericExecute = 0x20000000,
        GenericAll = 0x10000000,
        SPECIFIC_RIGHTS_ALL = 0x00FFFF,
        /// <summary>
        /// 0xF0000 | 0x100000 | 0x1FF gives 0x1F01FF: the standard rights, synchronize and all nine
        /// low file-right bits.
        /// </summary>
        FILE_ALL_ACCESS =
            StandardRightsRequired |
            Synchronize |
            0x1FF,

        /// <summary>
        /// Works out to 0x120089: ReadControl, read data, read attributes, read EA and synchronize.
        /// </summary>
        FILE_GENERIC_READ =
            StandardRightsRead |
            FILE_READ_DATA |
            FILE_READ_ATTRIBUTES |
            FILE_READ_EA |
            Synchronize,

        /// <summary>
        /// Works out to 0x120116: ReadControl, write data, write attributes, write EA, append and
        /// synchronize.
        /// </summary>
        FILE_GENERIC_WRITE =
            StandardRightsWrite |
            FILE_WRITE_DATA |
            FILE_WRITE_ATTRIBUTES |
            FILE_WRITE_EA |
            FILE_APPEND_DATA |
            Synchronize,

        /// <summary>
        /// Works out to 0x1200A0: ReadControl, read attributes, execute and synchronize.
        /// </summary>
        FILE_GENERIC_EXECUTE =
            StandardRightsExecute |
              FILE_READ_ATTRIBUTES |
              FILE_EXECUTE |
              Synchronize
    }
}
