using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_DELETEOBJECT record deletes a graphics object from the EMF metafile. [MS-EMF] <br/>
/// https://msdn.microsoft.com/en-us/library/dd162721.aspx
/// </summary>
internal class DeleteObjectRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        var objectIndex = reader.ReadUInt32Truncated( drawingStateManager );

        drawingStateManager.ObjectStore.Remove( objectIndex, this );
    }
}
