#if WINDOWS
using System.Drawing;
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>The device context of a bitmap, for native code to draw into; released on dispose.</summary>
    internal sealed class SafeHDCHandle : SafeHandle
    {
        private readonly Graphics _graphics;

        public SafeHDCHandle(Bitmap bitmap) : base(IntPtr.Zero, true)
        {
            _graphics = Graphics.FromImage(bitmap);
            SetHandle(_graphics.GetHdc());
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            _graphics.ReleaseHdc(handle);
            _graphics.Dispose();
            return true;
        }
    }

    /// <summary>A GDI bitmap handle; deleted on dispose.</summary>
    internal sealed class SafeHBitmapHandle : SafeHandle
    {
        public SafeHBitmapHandle(IntPtr bitmap) : base(IntPtr.Zero, true)
        {
            SetHandle(bitmap);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => DeleteObject(handle);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);
    }
}
#endif
