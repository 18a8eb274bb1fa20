/*
 * Turns the current path into the clip, combining it with an existing clip according to the region
 * mode read from the record. In the optimised form, a clip that would not change is reported to
 * ObjectStore as unused. Otherwise the clip is set, the path is marked clipped and the record is
 * kept with the path.
 */
using System;
using System.IO;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class SelectClipPathRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var regionMode = (RegionMode)reader.ReadUInt32TruncatedToByte(drawingStateManager);

            var platformGeometry = drawingStateManager.DrawingState.PathBuilder.GetGeometry();

            // The unsigned subtraction makes modes below RGN_AND wrap to large values, so only
            // RGN_AND through RGN_DIFF pass. Any other mode, or the lack of a clip, lets the path
            // replace the clip.
            if (drawingStateManager.Clip != null
                //No need to combine if region replaced
                && (uint)(regionMode - RegionMode.RGN_AND) <= (uint)(RegionMode.RGN_DIFF - RegionMode.RGN_AND))
            {
                var geometryCombineMode = GetGeometryCombineMode(regionMode);
                platformGeometry = PlatformFactory.CreateCombinedGeometry(drawingStateManager.Clip, platformGeometry, geometryCombineMode);
            }

            if (drawingStateManager.ByteOptimisations != null
                && drawingStateManager.Clip?.IsEquivalentTo(platformGeometry) == true)
            {
                drawingStateManager.ObjectStore.AddUnusedRecord(this);
            }
            else
            {
                drawingStateManager.Clip = platformGeometry;
                drawingStateManager.DrawingState.PathBuilderClipped = true;
                drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
            }
        }

        private static PlatformGeometryCombineMode GetGeometryCombineMode(RegionMode regionMode)
        {
            switch (regionMode)
            {
                case RegionMode.RGN_AND:
                    return PlatformGeometryCombineMode.Intersect;
                case RegionMode.RGN_OR:
                    return PlatformGeometryCombineMode.Union;
                case RegionMode.RGN_XOR:
                    return PlatformGeometryCombineMode.Xor;
                case RegionMode.RGN_DIFF:
                    return PlatformGeometryCombineMode.Exclude;
                default:
                    // Reached only for modes outside the range checked before the call.
                    throw new ArgumentOutOfRangeException(nameof(regionMode));
            }
        }
    }
}
