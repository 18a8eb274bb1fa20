/*
 * Declares the interop shapes of the tracker's native API. Native code calls the cdecl callback
 * delegates with a request id and result pointer, a notification, or nothing, each time passing
 * back the caller's context pointer. The enums and structs describe stream packets, value types
 * and tracker state.
 */
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.SmartEye.API
{
    /// <summary>
    /// A delegate passed to native code must stay referenced for as long as the native side may
    /// call it, or the garbage collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void seFunctionCallback(int requestId, IntPtr result, IntPtr userContext);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void seNotificationCallback([MarshalAs(UnmanagedType.LPStr)] string notificationName, [MarshalAs(UnmanagedType.LPStr)] string notificationParams, IntPtr userContext);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void seCallback(IntPtr userContext);

    /// <summary>The data a stream can carry; the numbers are the ids of the sub-packets on the wire.</summary>
    public enum SEOutputDataId : ushort
    {
        SEFrameNumber = 1,
        SEHeadPosition = 2,
        SELeftGazeOrigin = 3,
        SERightGazeOrigin = 4,
        SELeftGazeDirectionQ = 5,
        SERightGazeDirectionQ = 6,
        SELeftEyelidState = 7,
        SERightEyelidState = 8,
        SELeftPupilDiameter = 9,
        SERightPupilDiameter = 10,
        SELeftEyePosition = 11,
        SERightEyePosition = 12,
        SEEstimatedLeftGazeOrigin = 13,
        SEEstimatedRightGazeOrigin = 14,
        SEEstimatedLeftEyePosition = 15,
        SEEstimatedRightEyePosition = 16,
        SEClosestWorldIntersection = 17,
        SEFilteredClosestWorldIntersection = 18,
        SELeftClosestWorldIntersection = 19,
        SERightClosestWorldIntersection = 20,
        SEFilteredLeftClosestWorldIntersection = 21,
        SEFilteredRightClosestWorldIntersection = 22,
        SEBlink = 23,
    }

    /// <summary>The head of each data packet: a sync id, the packet type and the length of what follows.</summary>
    public struct SEPacketHeader
    {
        /// <summary>
        /// The field order is the layout, because C# structs default to sequential layout.
        /// </summary>
        public uint syncId;
        public ushort packetType;
        public ushort length;
    }

    public struct SESubPacketHeader
    {
        /// <summary>
        /// SEOutputDataId is based on ushort, so this header is two 16-bit values.
        /// </summary>
        public SEOutputDataId id;
        public ushort length;
    }

    public struct SEString
    {
        public ushort size;
        public string value;
    }

    /// <summary>
    /// The members have no explicit numbers, so they take 0, 1, 2 and so on in declared order:
    /// SEType_u8 is 0 and SEType_Quaternion is 20. Inserting a member shifts every later value.
    /// </summary>
    public enum SEType { SEType_u8, SEType_u16, SEType_u32, SEType_s32, SEType_u64, SEType_f64, SEType_Point2D, SEType_Vect2D, SEType_Point3D, SEType_Vect3D, SEType_String, SEType_Vector, SEType_Struct, SEType_WorldIntersection, SEType_WorldIntersections, SEType_PacketHeader, SEType_SubPacketHeader, SEType_f32, SEType_Matrix3x3, SEType_Matrix2x2, SEType_Quaternion }

    public enum TrackerState { Idling, Tracking, Calibrating, Stopped }

    public enum SEReflexReductionMode { NO_FULL = 0, REFL_FULL = 1 }

    /// <summary>The error codes of the tracker's JSON-RPC answers that the driver tells apart.</summary>
    public enum JsonRpcErrorCode : long
    {
        /// <summary>
        /// Only 256, 257 and 258 are named here; any other code cast to this enum becomes an
        /// unnamed value.
        /// </summary>
        State_stopped = 256,
        State_not_stopped = 257,
        Bad_unsupported_operation = 258,
    }
}
