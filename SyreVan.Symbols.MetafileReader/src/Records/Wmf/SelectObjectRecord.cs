using System.IO;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Selects an object for use in resulting image.
    /// </summary>
    internal class SelectObjectRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            ushort objectId = reader.ReadUInt16();

            drawingStateManager.ObjectStore.SelectObject(objectId, this);
        }
    }
}
