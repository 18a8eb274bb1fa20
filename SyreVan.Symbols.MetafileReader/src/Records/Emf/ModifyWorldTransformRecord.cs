/*
 * Applies an EMR_MODIFYWORLDTRANSFORM record to the world transform held by DrawingStateManager,
 * combining the record's matrix with the current one according to its mode.
 */
using System;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_MODIFYWORLDTRANSFORM record specifies how to modify the current world transformation. [MS-EMF]
///
/// https://msdn.microsoft.com/en-us/library/dd145056.aspx
/// </summary>
internal class ModifyWorldTransformRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        // The matrix comes before the mode in the record, so it is read even when the mode ignores
        // it.
        var xForm = reader.ReadTransform();
        // Mode 1 resets the transform, 2 and 3 multiply in opposite argument orders, and 4
        // replaces it; a mode value of 3, for example, is MWT_RIGHTMULTIPLY.
        var mode  = (ModifyWorldTransformMode) reader.ReadUInt32TruncatedToByte( drawingStateManager );

        switch( mode )
        {
            case ModifyWorldTransformMode.MWT_IDENTITY:
                drawingStateManager.WorldTransform = PlatformFactory.IdentityTransform;
                break;
            case ModifyWorldTransformMode.MWT_LEFTMULTIPLY:
                drawingStateManager.WorldTransform = PlatformFactory.CreateMultiplyTransform( xForm, drawingStateManager.WorldTransform );
                break;
            case ModifyWorldTransformMode.MWT_RIGHTMULTIPLY:
                drawingStateManager.WorldTransform = PlatformFactory.CreateMultiplyTransform( drawingStateManager.WorldTransform, xForm );
                break;
            case ModifyWorldTransformMode.MWT_SET:
                drawingStateManager.WorldTransform = xForm;
                break;
            // Any mode outside 1 to 4, including 0, throws.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Numbering starts at 1, so the three members after it are 2, 3 and 4.
    /// </summary>
    private enum ModifyWorldTransformMode : int
    {
        MWT_IDENTITY = 1,
        MWT_LEFTMULTIPLY,
        MWT_RIGHTMULTIPLY,
        MWT_SET
    }
}
