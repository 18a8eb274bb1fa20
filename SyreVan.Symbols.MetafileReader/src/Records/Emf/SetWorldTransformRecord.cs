using System.IO;
using SyreVan.Common;
using SyreVan.Symbols.MetafileReader;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SETWORLDTRANSFORM record defines a two-dimensional linear transformation between page space and world
/// space.
///
/// https://msdn.microsoft.com/en-us/library/cc244808.aspx
/// </summary>
internal class SetWorldTransformRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        drawingStateManager.WorldTransform = reader.ReadTransform();
    }
}
