using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>A copy of a struct in unmanaged memory, for native calls that keep a pointer to it; freed on dispose.</summary>
    internal sealed class SafeUnmanagedStructHandle : SafeHandle
    {
        private readonly Type _type;

        public SafeUnmanagedStructHandle(object value) : base(IntPtr.Zero, true)
        {
            _type = value.GetType();
            SetHandle(Marshal.AllocHGlobal(Marshal.SizeOf(_type)));
            Marshal.StructureToPtr(value, handle, false);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        /// <summary>The struct as the native side has left it.</summary>
        public T GetValue<T>() where T : struct => Marshal.PtrToStructure<T>(handle);

        protected override bool ReleaseHandle()
        {
            Marshal.DestroyStructure(handle, _type);
            Marshal.FreeHGlobal(handle);
            return true;
        }
    }
}
