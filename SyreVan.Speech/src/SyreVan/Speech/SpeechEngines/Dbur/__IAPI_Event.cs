/*
 * Managed event view of the __IAPI callbacks, so .NET code can subscribe with delegates instead of
 * implementing the dispatch interface.
 */
using System.Runtime.InteropServices;

namespace SyreVan.Speech.SpeechEngines.Dbur;

[ComVisible(false)]
[ComEventInterface(typeof(__IAPI), typeof(__IAPI))]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public interface __IAPI_Event
{
    event __IAPI_SpeechStartEventHandler SpeechStart;

    event __IAPI_WordStartEventHandler WordStart;

    event __IAPI_SpeechendEventHandler Speechend;
}
