/*
 * Copies a file's content into the application's temporary archive folder and returns the full
 * path of the copy. Each call writes into the first numbered subfolder of folderName whose target
 * name is free. It also starts a background sweep that deletes the other files in those numbered
 * subfolders.
 */
using System.IO;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Access;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class TempFileExtractor
    {
        public static string Extract( FileData fileData, string folderName, string subFolderFormatString, string fileNameWithoutExtension )
        {
            // Null data or a null stream gives null, and nothing is written.
            if( fileData == null )
                return null;

            using( var stream = fileData.GetStream() )
            {
                if( stream == null )
                    return null;

                using( IArchiveFolder temp = GridApp.DataStore.GetArchiveCollectionFolder( ArchiveContentType.Temp ) )
                {
                    // subFolderFormatString receives the number as {0}, and the name keeps
                    // fileData.FileName's extension. With "Copy{0}", for example, the first try is
                    // folderName/Copy1/name.ext.
                    string GetFileName( int fileNum ) => Path.Combine( folderName, string.Format( subFolderFormatString, fileNum.ToString() ),
                        fileNameWithoutExtension + Path.GetExtension( fileData.FileName ) );

                    int num = 1;
                    string fileName = GetFileName( num );

                    // Counts up from 1 until a name is free, so an existing copy is never
                    // overwritten.
                    while( temp.GetEntry( fileName ) != null )
                    {
                        fileName = GetFileName( ++num );
                    }

                    // The sweep runs on a pool thread and skips the new name. Its failures are
                    // swallowed.
                    Task.Run( () => TryCleanTempFiles( folderName, fileName ) ); //clean old temp files

                    temp.WriteEntry( stream, fileName );

                    return Path.Combine( temp.FullName, fileName );
                }
            }
        }

        private static void TryCleanTempFiles(string folderName, string except)
        {
            try
            {
                using( IArchiveFolder temp = GridApp.DataStore.GetArchiveCollectionFolder( ArchiveContentType.Temp ) )
                {
                    IArchiveFolder folder = temp.GetFolder( folderName );

                    if( folder == null )
                        return;

                    foreach( IArchiveFolder childFolder in folder.GetFolders() )
                    {
                        foreach( IArchiveEntry entry in childFolder.GetEntries() )
                        {
                            // Each deletion is tried on its own, so one failing file does not stop
                            // the rest.
                            if( entry.FullName == except )
                                continue;

                            try
                            {
                                entry.Delete();
                            }
                            catch
                            {
                                // Ignore
                            }
                        }
                    }
                }
            }
            catch
            {
                // Ignore
            }
        }
    }
}
