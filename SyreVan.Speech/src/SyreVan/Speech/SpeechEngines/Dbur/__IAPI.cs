/*
 * Dispatch-only COM interface for three notifications from the speech component: speech start, the
 * start of a word identified by index, and speech end. The component invokes these by DispIds 1 to
 * 3, so those numbers must stay as they are.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SyreVan.Speech.SpeechEngines.Dbur;

[ComImport]
[Guid("074839D2-6295-4A4E-97CB-575133067052")]
[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FHidden)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface __IAPI
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
    void SpeechStart();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
    void WordStart([In] int WordIndex);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
    void Speechend();
}
