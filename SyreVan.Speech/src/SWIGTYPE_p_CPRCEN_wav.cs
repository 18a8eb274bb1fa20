/// <summary>
/// Wraps the address that cerevoice_eng.CPRCEN_engine_speak returns, without owning or copying what
/// it points to. The futureUse flag is ignored, and getCPtr maps a null wrapper to a zero
/// HandleRef.
/// </summary>
public class SWIGTYPE_p_CPRCEN_wav {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
	
  internal SWIGTYPE_p_CPRCEN_wav(global::System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_CPRCEN_wav() {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_CPRCEN_wav obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }
}
