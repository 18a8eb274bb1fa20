using System.Runtime.InteropServices;

namespace IrisbondAPI
{
    /// <summary>One gaze sample: the point of gaze (filtered and raw, pixels), the screen, which eyes were found,
    /// the camera's resolution, each eye's position and size in the image, and the distance factor.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DATA_CALLBACK(long timestamp,
        float pogX, float pogY, float pogRawX, float pogRawY,
        int screenWidth, int screenHeight,
        [MarshalAs(UnmanagedType.U1)] bool detectedL, [MarshalAs(UnmanagedType.U1)] bool detectedR,
        int resWidth, int resHeight,
        float leftEyeX, float leftEyeY, float leftEyeSize,
        float rightEyeX, float rightEyeY, float rightEyeSize,
        float distanceFactor);
}
