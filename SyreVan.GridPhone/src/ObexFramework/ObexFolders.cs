/*
 * Builds the OBEX requests for folder moves and listings. A path becomes a chain of SetPath
 * requests that starts at root and descends one backslash-separated segment at a time, and
 * ObexClient queues these ahead of any request that names a different path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyreVan.GridPhone.ObexFramework
{
    public static class ObexFolders
    {
        public static IEnumerable<ObexRequest> CreateSetFolderRequests(string path, int connectionId)
        {
            // A leading null stands for root; a null path yields only the root step. For
            // telecom\msg the names are null, telecom, msg.
            return new string[] { null }.Concat(path?.Split('\\') ?? Enumerable.Empty<string>()).Select(c => CreateSetFolderRequest(c, connectionId));
        }

        private static ObexRequest CreateSetFolderRequest(string folderName, int connectionId)
        {
            // Root is sent as an empty Name header and labelled root; other names go as
            // null-terminated big-endian UTF-16.
            return new ObexRequest(ObexOperationCode.SetPath, $"\"{folderName ?? "root"}\"")
            {
                new ObexSetFolderFields(),
                new ObexConnectionHeader(connectionId),
                new ObexHeader(ObexHeaderIdentifiers.Name,
                    folderName != null ? ObexProtocol.GetNullTermBigEndUniBytes(folderName) : new byte[0])
            };
        }

        public static ObexRequest CreateGetFolderListingRequest(int connectionId, string nameOverride = null)
        {
            return new ObexRequest(ObexOperationCode.Get, nameOverride ?? "GetFolderListing")
            {
                (new ObexConnectionHeader(connectionId)),
                new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-obex/folder-listing" + '\0'))
            };
        }
    }
}
