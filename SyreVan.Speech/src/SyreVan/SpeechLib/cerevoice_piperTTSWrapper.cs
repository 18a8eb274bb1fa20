/*
 * Wraps three native structures so managed code can read and write their fields through calls on
 * cerevoice_engPINVOKE, holding each native pointer in a HandleRef. Every property getter and
 * setter goes straight to the native field on each access, so nothing is cached on the managed
 * side. Each wrapper records whether it owns its native memory. Only an owning wrapper frees that
 * memory, either in Dispose or from the finalizer, and after the first Dispose the wrapper is left
 * holding a zero handle. Pointer-typed fields come back as non-owning wrappers, so reading them
 * never transfers responsibility for freeing the memory they point to.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyreVan.SpeechLib;


namespace SyreVan.SpeechLib
{
    /// <summary>
    /// Managed view of one native record whose fields are exposed as properties below. It is
    /// created either by the public constructor, which allocates and owns a new native record, or
    /// internally around an existing pointer with the ownership stated by the caller.
    /// </summary>
    public class CPRC_abuf_trans : IDisposable
    {
        /// <summary>
        /// HandleRef ties the native pointer to this wrapper, so the wrapper is not collected while
        /// a P/Invoke call that receives it is still running.
        /// </summary>
        private HandleRef swigCPtr;
        /// <summary>
        /// True only when this wrapper must free the native record; Dispose clears it before
        /// freeing so the delete runs at most once.
        /// </summary>
        protected bool swigCMemOwn;
        /// <summary>
        /// Wraps an existing native pointer without copying it; passing false means the native
        /// side, or another owner, remains responsible for freeing it.
        /// </summary>
        internal CPRC_abuf_trans(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }
        /// <summary>
        /// Lets other wrappers pass this record to native calls; a null wrapper becomes a zero
        /// pointer rather than throwing.
        /// </summary>
        internal static HandleRef getCPtr(CPRC_abuf_trans obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Safety net for an owning wrapper that was never disposed; it runs the same path as
        /// Dispose.
        /// </summary>
        ~CPRC_abuf_trans()
        {
            Dispose();
        }

        /// <summary>
        /// Locking on the instance serialises concurrent Dispose calls. A second call finds a zero
        /// handle and only repeats SuppressFinalize, so calling it twice is harmless.
        /// </summary>
        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        // Clearing ownership before the native delete keeps the delete from
                        // running again for this wrapper.
                        swigCMemOwn = false;
                        cerevoice_engPINVOKE.delete_CPRC_abuf_trans(swigCPtr);
                    }
                    // A wrapper that did not own the pointer drops it here without freeing it.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                // Once disposed, the finalizer has nothing left to do, so it is suppressed; this
                // also runs when the handle was already zero.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Every property in this class follows the same pattern: the setter writes the native
        /// field and the getter reads it back on each access.
        /// </summary>
        public string name
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_name_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_name_get(swigCPtr);
            }
        }

        /// <summary>
        /// The enum travels to and from native code as an int, so the setter casts it down and the
        /// getter casts it back; an int with no named member still casts without error.
        /// </summary>
        public CPRC_ABUF_TRANS_TYPE type
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_type_set(swigCPtr, (int)value);
            }
            get
            {
                return (CPRC_ABUF_TRANS_TYPE)cerevoice_engPINVOKE.CPRC_abuf_trans_type_get(swigCPtr);
            }
        }

        public float start
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_start_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_start_get(swigCPtr);
            }
        }

        public int start_sample
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_start_sample_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_start_sample_get(swigCPtr);
            }
        }

        public float end
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_end_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_end_get(swigCPtr);
            }
        }

        public int end_sample
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_end_sample_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_end_sample_get(swigCPtr);
            }
        }

        public int len
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_len_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_len_get(swigCPtr);
            }
        }

        public string phone
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_phone_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_phone_get(swigCPtr);
            }
        }

        public int pidx
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_pidx_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_pidx_get(swigCPtr);
            }
        }

        public char stress
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_stress_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_stress_get(swigCPtr);
            }
        }

        public int sapi_viseme
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_sapi_viseme_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_sapi_viseme_get(swigCPtr);
            }
        }

        public int disney_viseme
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_disney_viseme_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_disney_viseme_get(swigCPtr);
            }
        }

        public int sapi_phoneid
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_sapi_phoneid_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_sapi_phoneid_get(swigCPtr);
            }
        }

        public int mac_phoneid
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_mac_phoneid_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRC_abuf_trans_mac_phoneid_get(swigCPtr);
            }
        }

        /// <summary>
        /// Same int round trip as type; the getter returns whatever integer the native field holds,
        /// cast to CPRC_SYLVAL.
        /// </summary>
        public CPRC_SYLVAL sylval
        {
            set
            {
                cerevoice_engPINVOKE.CPRC_abuf_trans_sylval_set(swigCPtr, (int)value);
            }
            get
            {
                return (CPRC_SYLVAL)cerevoice_engPINVOKE.CPRC_abuf_trans_sylval_get(swigCPtr);
            }
        }

        /// <summary>
        /// Allocates a fresh native record and takes ownership, so disposing this instance frees
        /// it.
        /// </summary>
        public CPRC_abuf_trans() : this(cerevoice_engPINVOKE.new_CPRC_abuf_trans(), true)
        {
        }
    }
}
namespace SyreVan.SpeechLib
{
    /// <summary>
    /// Same ownership and disposal scheme as CPRC_abuf_trans, applied to a native record that pairs
    /// a size with a pointer to unsigned char.
    /// </summary>
    public class CPTP_fixedbuf : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;
        internal CPTP_fixedbuf(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }
        internal static HandleRef getCPtr(CPTP_fixedbuf obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPTP_fixedbuf()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        cerevoice_engPINVOKE.delete_CPTP_fixedbuf(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Reads and writes the native size field directly; the setter does not resize or
        /// reallocate _buffer.
        /// </summary>
        public int _size
        {
            set
            {
                cerevoice_engPINVOKE.CPTP_fixedbuf__size_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPTP_fixedbuf__size_get(swigCPtr);
            }
        }

        /// <summary>
        /// Exposes the raw native buffer pointer as an opaque wrapper rather than as managed bytes.
        /// </summary>
        public SWIGTYPE_p_unsigned_char _buffer
        {
            set
            {
                // Only the pointer is stored; the bytes are not copied, and a null wrapper stores
                // a zero pointer through getCPtr.
                cerevoice_engPINVOKE.CPTP_fixedbuf__buffer_set(swigCPtr, SWIGTYPE_p_unsigned_char.getCPtr(value));
            }
            get
            {
                IntPtr cPtr = cerevoice_engPINVOKE.CPTP_fixedbuf__buffer_get(swigCPtr);
                // A zero pointer comes back as null. Otherwise the wrapper is created with
                // ownership false, so disposing it leaves the buffer belonging to this record.
                return (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_unsigned_char(cPtr, false);
            }
        }

        /// <summary>
        /// Allocates and owns a new native record, following the same rule as the other public
        /// constructors.
        /// </summary>
        public CPTP_fixedbuf() : this(cerevoice_engPINVOKE.new_CPTP_fixedbuf(), true)
        {
        }

    }
}
namespace SyreVan.SpeechLib
{
    /// <summary>
    /// Same ownership and disposal scheme as the other wrappers, around a native record holding a
    /// pointer to short samples together with size and sample_rate integers.
    /// </summary>
    public class CPRCEN_wav : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;
        internal CPRCEN_wav(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }
        internal static HandleRef getCPtr(CPRCEN_wav obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPRCEN_wav()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        cerevoice_engPINVOKE.delete_CPRCEN_wav(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        public SWIGTYPE_p_short wavdata
        {
            set
            {
                // Stores only the pointer; the short data itself stays in native memory and is not
                // copied.
                cerevoice_engPINVOKE.CPRCEN_wav_wavdata_set(swigCPtr, SWIGTYPE_p_short.getCPtr(value));
            }
            get
            {
                IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_wav_wavdata_get(swigCPtr);
                // Like _buffer, a zero pointer returns null, and any other value is wrapped
                // without ownership.
                return (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_short(cPtr, false);
            }
        }

        public int size
        {
            set
            {
                // Writes the native field only; wavdata is left unchanged.
                cerevoice_engPINVOKE.CPRCEN_wav_size_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRCEN_wav_size_get(swigCPtr);
            }
        }

        public int sample_rate
        {
            set
            {
                cerevoice_engPINVOKE.CPRCEN_wav_sample_rate_set(swigCPtr, value);
            }
            get
            {
                return cerevoice_engPINVOKE.CPRCEN_wav_sample_rate_get(swigCPtr);
            }
        }

        /// <summary>
        /// Allocates and owns a new native record; its fields hold whatever the native constructor
        /// sets until they are assigned.
        /// </summary>
        public CPRCEN_wav() : this(cerevoice_engPINVOKE.new_CPRCEN_wav(), true)
        {
        }
    }
}
