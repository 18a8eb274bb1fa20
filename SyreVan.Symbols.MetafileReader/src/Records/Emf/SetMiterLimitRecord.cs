using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SETMITERLIMIT record sets the limit for the length of miter joins for stroke operations. [MS-EMF]. <br/>
/// https://docs.microsoft.com/en-gb/openspecs/windows_protocols/ms-emf/534b74cd-de43-499a-90ce-b4e5fa65797b
/// </summary>
internal class SetMiterLimitRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        drawingStateManager.MiterLimit = (int)reader.ReadUInt32Truncated( drawingStateManager );
    }
}
