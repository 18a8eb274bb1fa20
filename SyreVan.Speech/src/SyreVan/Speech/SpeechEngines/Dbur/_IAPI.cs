/*
 * Imported COM dual interface, identified by its GUID, through which managed code drives an
 * external speech component. Through it, callers initialise the component, count voices, name a
 * voice by index, select one, speak text, stop speaking and set left and right system volume. The
 * declared order fixes each method's vtable slot for early-bound calls, and the DispId values
 * serve late-bound dispatch, so both must match the component's type library.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SyreVan.Speech.SpeechEngines.Dbur;

[ComImport]
[Guid("521C0974-8325-4935-9D41-CAD53A7C5DB0")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
public interface _IAPI
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809372)]
    void Initialise();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809374)]
    int ListNumberOfVoices();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809375)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ListVoiceName([In] int idxvoice);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809376)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object SelectVoice([In] int idxvoice);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809379)]
    int Speak([In][MarshalAs(UnmanagedType.BStr)] string text);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809380)]
    int StopSpeak();

    /// <summary>
    /// Runtime placeholder whose name reserves ten vtable slots that are not declared here;
    /// removing it would shift SetSystemVolume onto the wrong slot.
    /// </summary>
    [SpecialName]
    void _VtblGap1_10();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1610809498)]
    void SetSystemVolume([In] short LeftVol, [In] short RightVol);
}
