/// <summary>
/// Exposes the native cerevoice_eng text-to-speech engine to C# as static methods; every one except
/// SetChannelCallback forwards to cerevoice_engPINVOKE after turning each wrapper argument into a
/// HandleRef with getCPtr. Native pointers come back inside the pointer wrapper classes, or as null
/// when the native call returns a zero pointer, so each pointer-returning method's result needs a
/// null check. A typical path creates or loads an engine, works on int-numbered channels and voices
/// of it, and reads the audio buffers that speak and interrupt return through the CPRC_abuf_*
/// accessors. No wrapper frees its native object; engines, audio buffers and fixed buffers are
/// released only through the matching delete methods.
/// </summary>
public class cerevoice_eng {
  /// <summary>
  /// Binds straight to the native export SetCallback, bypassing cerevoice_engPINVOKE. The HandleRef
  /// keeps the engine wrapper reachable until the native call returns, and the delegate is
  /// marshalled as a function pointer.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="SetCallback")]
  public static extern void SetCallback(global::System.Runtime.InteropServices.HandleRef eng, int chan, cerevoice_eng.ChannelCallback callback);

  /// <summary>
  /// Cdecl so the marshalled pointer matches a C-style callback. The function pointer does not keep
  /// the delegate alive, so managed code must hold a reference to the delegate for as long as
  /// native code can call it. Both arguments arrive as raw addresses.
  /// </summary>
  [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
  public delegate void ChannelCallback(global::System.IntPtr abufp, global::System.IntPtr userdata);

  /// <summary>
  /// A zero native pointer becomes null rather than a wrapper. The wrapper does not own the engine;
  /// only CPRCEN_engine_delete releases it.
  /// </summary>
  public static SWIGTYPE_p_CPRCEN_engine CPRCEN_engine_new() {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_new();
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRCEN_engine(cPtr, false);
}

  /// <summary>
  /// The strings go to native marshalling unchanged. As with CPRCEN_engine_new, a zero pointer
  /// yields null, so check the result before passing it to any other method.
  /// </summary>
  public static SWIGTYPE_p_CPRCEN_engine CPRCEN_engine_load(string voicef, string licensef, string root_certf, string certf, string certkey) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_load(voicef, licensef, root_certf, certf, certkey);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRCEN_engine(cPtr, false);
}

  /// <summary>
  /// Same as CPRCEN_engine_load, with an extra voice_configf path in the second position.
  /// </summary>
  public static SWIGTYPE_p_CPRCEN_engine CPRCEN_engine_load_config(string voicef, string voice_configf, string licensef, string root_certf, string certf, string certkey) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_load_config(voicef, voice_configf, licensef, root_certf, certf, certkey);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRCEN_engine(cPtr, false);
}

  /// <summary>
  /// load_type is sent as its underlying int, so the enum members' numeric values are what the
  /// native side sees. The int status is returned uninterpreted.
  /// </summary>
  public static int CPRCEN_engine_load_voice(SWIGTYPE_p_CPRCEN_engine eng, string voicef, string configf, CPRC_VOICE_LOAD_TYPE load_type, string licensef, string root_certf, string certf, string cert_key) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_voice(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voicef, configf, (int)load_type, licensef, root_certf, certf, cert_key);
  }

  /// <summary>
  /// The argument order differs from CPRCEN_engine_load_voice: configf comes before voicef here, so
  /// swapping the two compiles without complaint.
  /// </summary>
  public static int CPRCEN_engine_load_voice_licensestr(SWIGTYPE_p_CPRCEN_engine eng, string license_text, string signature, string configf, string voicef, CPRC_VOICE_LOAD_TYPE load_type) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_voice_licensestr(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), license_text, signature, configf, voicef, (int)load_type);
  }

  public static int CPRCEN_engine_unload_voice(SWIGTYPE_p_CPRCEN_engine eng, int voice_index) {
    return cerevoice_engPINVOKE.CPRCEN_engine_unload_voice(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index);
  }

  /// <summary>
  /// The wrapper still holds the old address after this call, so it must not be passed to any
  /// method again.
  /// </summary>
  public static void CPRCEN_engine_delete(SWIGTYPE_p_CPRCEN_engine eng) {
    cerevoice_engPINVOKE.CPRCEN_engine_delete(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng));
  }

  public static int CPRCEN_engine_load_user_lexicon(SWIGTYPE_p_CPRCEN_engine eng, int voice_index, string fname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_user_lexicon(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index, fname);
  }

  public static int CPRCEN_engine_load_user_abbreviations(SWIGTYPE_p_CPRCEN_engine eng, int voice_index, string fname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_user_abbreviations(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index, fname);
  }

  /// <summary>
  /// The channel-level loaders take a channel number where the voice-level ones take voice_index.
  /// </summary>
  public static int CPRCEN_engine_load_channel_lexicon(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname, string lname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_channel_lexicon(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname, lname);
  }

  public static int CPRCEN_engine_load_channel_pls(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname, string lname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_channel_pls(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname, lname);
  }

  public static int CPRCEN_engine_load_channel_abbreviation(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname, string aname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_channel_abbreviation(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname, aname);
  }

  public static int CPRCEN_engine_load_channel_pbreak(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_load_channel_pbreak(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname);
  }

  public static int CPRCEN_engine_get_voice_count(SWIGTYPE_p_CPRCEN_engine eng) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_voice_count(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng));
  }

  public static int CPRCEN_engine_get_max_voice_index(SWIGTYPE_p_CPRCEN_engine eng) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_max_voice_index(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng));
  }

  public static int CPRCEN_engine_valid_voice_index(SWIGTYPE_p_CPRCEN_engine eng, int voice_idx) {
    return cerevoice_engPINVOKE.CPRCEN_engine_valid_voice_index(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_idx);
  }

  public static string CPRCEN_engine_get_voice_info(SWIGTYPE_p_CPRCEN_engine eng, int voice_index, string key) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_voice_info(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index, key);
  }

  /// <summary>
  /// The only voice query that takes no engine; it reads from a file name.
  /// </summary>
  public static string CPRCEN_engine_get_voice_file_info(string fname, string key) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_voice_file_info(fname, key);
  }

  public static int CPRCEN_engine_get_audio_library_size(SWIGTYPE_p_CPRCEN_engine eng, int voice_index) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_audio_library_size(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index);
  }

  public static string CPRCEN_engine_get_audio_library_name(SWIGTYPE_p_CPRCEN_engine eng, int voice_index, int library_index) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_audio_library_name(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index, library_index);
  }

  public static string CPRCEN_engine_get_audio_library_description(SWIGTYPE_p_CPRCEN_engine eng, int voice_index, int library_index) {
    return cerevoice_engPINVOKE.CPRCEN_engine_get_audio_library_description(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index, library_index);
  }

  /// <summary>
  /// srate is passed as a string, not a number. The int result is returned as the native side gives
  /// it.
  /// </summary>
  public static int CPRCEN_engine_open_channel(SWIGTYPE_p_CPRCEN_engine eng, string iso_language_code, string iso_region_code, string voice_name, string srate) {
    return cerevoice_engPINVOKE.CPRCEN_engine_open_channel(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), iso_language_code, iso_region_code, voice_name, srate);
  }

  public static int CPRCEN_engine_open_channel_with_voice(SWIGTYPE_p_CPRCEN_engine eng, int voice_index) {
    return cerevoice_engPINVOKE.CPRCEN_engine_open_channel_with_voice(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), voice_index);
  }

  public static int CPRCEN_engine_open_default_channel(SWIGTYPE_p_CPRCEN_engine eng) {
    return cerevoice_engPINVOKE.CPRCEN_engine_open_default_channel(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng));
  }

  public static int CPRCEN_engine_channel_reset(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    return cerevoice_engPINVOKE.CPRCEN_engine_channel_reset(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
  }

  public static int CPRCEN_engine_channel_close(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    return cerevoice_engPINVOKE.CPRCEN_engine_channel_close(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
  }

  /// <summary>
  /// Takes the callback and user data as pointer wrappers. A null wrapper reaches native code as a
  /// zero pointer through getCPtr. A managed handler goes through SetChannelCallback instead.
  /// </summary>
  public static int CPRCEN_engine_set_callback(SWIGTYPE_p_CPRCEN_engine eng, int chan, SWIGTYPE_p_void userdata, SWIGTYPE_p_f_p_CPRC_abuf_p_void__void callback) {
    return cerevoice_engPINVOKE.CPRCEN_engine_set_callback(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, SWIGTYPE_p_void.getCPtr(userdata), SWIGTYPE_p_f_p_CPRC_abuf_p_void__void.getCPtr(callback));
  }

  public static int CPRCEN_engine_clear_callback(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    return cerevoice_engPINVOKE.CPRCEN_engine_clear_callback(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
  }

  /// <summary>
  /// The user data comes back as an opaque address wrapper, or null for a zero pointer.
  /// </summary>
  public static SWIGTYPE_p_void CPRCEN_engine_get_channel_userdata(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_get_channel_userdata(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_void(cPtr, false);
}

  /// <summary>
  /// A null text throws ArgumentNullException in GetBytes before any native call. An empty string
  /// sends a zero-length array with length 0.
  /// </summary>
  public static SWIGTYPE_p_CPRC_abuf CPRCEN_engine_channel_speak(SWIGTYPE_p_CPRCEN_engine eng, int chan, string text, int flush) {
    // The text is sent as UTF-8 bytes, with its length counted in bytes, not characters. For
    // example, "café" is 4 chars but 5 bytes, so 5 is passed.
    byte[] bin = System.Text.Encoding.UTF8.GetBytes(text);
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_channel_speak(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, bin, bin.Length, flush);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRC_abuf(cPtr, false);
}

  /// <summary>
  /// Unlike channel_speak, the text goes as a string and its length xmllen comes from the caller,
  /// not from the text. The two enums are sent as their int values.
  /// </summary>
  public static SWIGTYPE_p_CPRC_abuf CPRCEN_engine_channel_interrupt(SWIGTYPE_p_CPRCEN_engine eng, int chan, string spurtxml, int xmllen, float earliest_time, CPRCEN_INTERRUPT_BOUNDARY_TYPE btype, CPRCEN_INTERRUPT_INTERRUPT_TYPE itype) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_channel_interrupt(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, spurtxml, xmllen, earliest_time, (int)btype, (int)itype);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRC_abuf(cPtr, false);
}

  public static int CPRCEN_channel_get_voice_index(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    return cerevoice_engPINVOKE.CPRCEN_channel_get_voice_index(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
  }

  public static string CPRCEN_channel_get_voice_info(SWIGTYPE_p_CPRCEN_engine eng, int chan, string key) {
    return cerevoice_engPINVOKE.CPRCEN_channel_get_voice_info(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, key);
  }

  /// <summary>
  /// Shares its signature with the append and force-append variants below; only the native entry
  /// point differs. format is sent as an int.
  /// </summary>
  public static int CPRCEN_engine_channel_to_file(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname, CPRCEN_AUDIO_FORMAT format) {
    return cerevoice_engPINVOKE.CPRCEN_engine_channel_to_file(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname, (int)format);
  }

  public static int CPRCEN_engine_channel_append_to_file(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname, CPRCEN_AUDIO_FORMAT format) {
    return cerevoice_engPINVOKE.CPRCEN_engine_channel_append_to_file(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname, (int)format);
  }

  public static int CPRCEN_engine_channel_force_append_to_file(SWIGTYPE_p_CPRCEN_engine eng, int chan, string fname, CPRCEN_AUDIO_FORMAT format) {
    return cerevoice_engPINVOKE.CPRCEN_engine_channel_force_append_to_file(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, fname, (int)format);
  }

  public static int CPRCEN_engine_channel_no_file(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    return cerevoice_engPINVOKE.CPRCEN_engine_channel_no_file(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
  }

  public static int CPRCEN_channel_synth_type_usel(SWIGTYPE_p_CPRCEN_engine eng, int chan) {
    return cerevoice_engPINVOKE.CPRCEN_channel_synth_type_usel(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan);
  }

  public static int CPRCEN_channel_set_phone_min_max(SWIGTYPE_p_CPRCEN_engine eng, int chan, int min, int max) {
    return cerevoice_engPINVOKE.CPRCEN_channel_set_phone_min_max(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, min, max);
  }

  public static int CPRCEN_channel_set_pipe_length(SWIGTYPE_p_CPRCEN_engine eng, int chan, int pipelen) {
    return cerevoice_engPINVOKE.CPRCEN_channel_set_pipe_length(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, pipelen);
  }

  /// <summary>
  /// Returns null instead of a wrapper when index i yields a zero pointer.
  /// </summary>
  public static SWIGTYPE_p_CPRC_abuf_trans CPRC_abuf_get_trans(SWIGTYPE_p_CPRC_abuf ab, int i) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_abuf_get_trans(SWIGTYPE_p_CPRC_abuf.getCPtr(ab), i);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRC_abuf_trans(cPtr, false);
}

  public static int CPRC_abuf_trans_sz(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_sz(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static string CPRC_abuf_trans_name(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_name(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  /// <summary>
  /// Casts the native int back to the enum. A value with no named member still converts, so a
  /// switch over it needs a default case.
  /// </summary>
  public static CPRC_ABUF_TRANS_TYPE CPRC_abuf_trans_type(SWIGTYPE_p_CPRC_abuf_trans t) {
    return (CPRC_ABUF_TRANS_TYPE)cerevoice_engPINVOKE.CPRC_abuf_trans_type(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  /// <summary>
  /// Start and end come as floats here and as sample-index ints from the _sample variants below.
  /// </summary>
  public static float CPRC_abuf_trans_start(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_start(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static float CPRC_abuf_trans_end(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_end(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_start_sample(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_start_sample(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_end_sample(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_end_sample(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_phone_stress(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_phone_stress(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_sapi_viseme(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_sapi_viseme(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_disney_viseme(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_disney_viseme(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_sapi_phoneid(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_sapi_phoneid(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_trans_mac_phoneid(SWIGTYPE_p_CPRC_abuf_trans t) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_mac_phoneid(SWIGTYPE_p_CPRC_abuf_trans.getCPtr(t));
  }

  public static int CPRC_abuf_wav_sz(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_wav_sz(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  /// <summary>
  /// Fetches a single sample per native call, so reading n samples this way costs n calls.
  /// </summary>
  public static short CPRC_abuf_wav(SWIGTYPE_p_CPRC_abuf ab, int i) {
    return cerevoice_engPINVOKE.CPRC_abuf_wav(SWIGTYPE_p_CPRC_abuf.getCPtr(ab), i);
  }

  /// <summary>
  /// Wraps the address of the sample data in one call. The wrapper holds only that address, and no
  /// samples are copied into managed memory.
  /// </summary>
  public static SWIGTYPE_p_short CPRC_abuf_wav_data(SWIGTYPE_p_CPRC_abuf ab) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_abuf_wav_data(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_short(cPtr, false);
}

  public static SWIGTYPE_p_short CPRC_abuf_wav_mk_data(SWIGTYPE_p_CPRC_abuf ab) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_abuf_wav_mk_data(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_short(cPtr, false);
}

  public static int CPRC_abuf_wav_mk(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_wav_mk(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static int CPRC_abuf_wav_done(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_wav_done(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static int CPRC_abuf_added_wav_sz(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_added_wav_sz(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static int CPRC_abuf_trans_mk(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_mk(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static int CPRC_abuf_trans_done(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_trans_done(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static int CPRC_abuf_wav_srate(SWIGTYPE_p_CPRC_abuf ab) {
    return cerevoice_engPINVOKE.CPRC_abuf_wav_srate(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  public static int CPRC_riff_save(SWIGTYPE_p_CPRC_abuf wav, string fname) {
    return cerevoice_engPINVOKE.CPRC_riff_save(SWIGTYPE_p_CPRC_abuf.getCPtr(wav), fname);
  }

  public static int CPRC_riff_append(SWIGTYPE_p_CPRC_abuf wav, string fname) {
    return cerevoice_engPINVOKE.CPRC_riff_append(SWIGTYPE_p_CPRC_abuf.getCPtr(wav), fname);
  }

  public static int CPRC_riff_save_trans(SWIGTYPE_p_CPRC_abuf wav, string fname) {
    return cerevoice_engPINVOKE.CPRC_riff_save_trans(SWIGTYPE_p_CPRC_abuf.getCPtr(wav), fname);
  }

  /// <summary>
  /// The returned fixed buffer is released through CPTP_fixedbuf_delete, since its wrapper has no
  /// finalizer.
  /// </summary>
  public static SWIGTYPE_p_CPTP_fixedbuf CPRC_riff_buffer(SWIGTYPE_p_CPRC_abuf wav) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_riff_buffer(SWIGTYPE_p_CPRC_abuf.getCPtr(wav));
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPTP_fixedbuf(cPtr, false);
}

  public static void CPTP_fixedbuf_delete(SWIGTYPE_p_CPTP_fixedbuf fb) {
    cerevoice_engPINVOKE.CPTP_fixedbuf_delete(SWIGTYPE_p_CPTP_fixedbuf.getCPtr(fb));
  }

  /// <summary>
  /// The returned wrapper is separate from ab's wrapper, and each wrapper still needs its own
  /// CPRC_abuf_delete.
  /// </summary>
  public static SWIGTYPE_p_CPRC_abuf CPRC_abuf_copy(SWIGTYPE_p_CPRC_abuf ab) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_abuf_copy(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRC_abuf(cPtr, false);
}

  public static SWIGTYPE_p_CPRC_abuf CPRC_abuf_extract(SWIGTYPE_p_CPRC_abuf ab, int offset, int sz) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_abuf_extract(SWIGTYPE_p_CPRC_abuf.getCPtr(ab), offset, sz);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRC_abuf(cPtr, false);
}

  /// <summary>
  /// ab's wrapper keeps its address afterwards and must not be reused.
  /// </summary>
  public static void CPRC_abuf_delete(SWIGTYPE_p_CPRC_abuf ab) {
    cerevoice_engPINVOKE.CPRC_abuf_delete(SWIGTYPE_p_CPRC_abuf.getCPtr(ab));
  }

  /// <summary>
  /// The output buffer comes first and the input second. The result is null for a zero pointer.
  /// </summary>
  public static SWIGTYPE_p_CPRC_abuf CPRC_abuf_append(SWIGTYPE_p_CPRC_abuf ab_out, SWIGTYPE_p_CPRC_abuf ab_in) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRC_abuf_append(SWIGTYPE_p_CPRC_abuf.getCPtr(ab_out), SWIGTYPE_p_CPRC_abuf.getCPtr(ab_in));
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRC_abuf(cPtr, false);
}

  /// <summary>
  /// Together with the minor and revision numbers, this gives the three parts of the native
  /// library's version.
  /// </summary>
  public static int CPRCEN_major_version() {
    return cerevoice_engPINVOKE.CPRCEN_major_version();
  }

  public static int CPRCEN_minor_version() {
    return cerevoice_engPINVOKE.CPRCEN_minor_version();
  }

  public static int CPRCEN_revision_number() {
    return cerevoice_engPINVOKE.CPRCEN_revision_number();
  }

  /// <summary>
  /// Sends text as a plain string, unlike CPRCEN_engine_channel_speak, which encodes it to UTF-8
  /// bytes itself. The result is an opaque wav wrapper, or null.
  /// </summary>
  public static SWIGTYPE_p_CPRCEN_wav CPRCEN_engine_speak(SWIGTYPE_p_CPRCEN_engine eng, string text) {
    global::System.IntPtr cPtr = cerevoice_engPINVOKE.CPRCEN_engine_speak(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), text);
    return (cPtr == global::System.IntPtr.Zero) ? null : new SWIGTYPE_p_CPRCEN_wav(cPtr, false);
}

  public static int CPRCEN_engine_speak_to_file(SWIGTYPE_p_CPRCEN_engine eng, string text, string fname) {
    return cerevoice_engPINVOKE.CPRCEN_engine_speak_to_file(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), text, fname);
  }

  public static int CPRCEN_engine_clear(SWIGTYPE_p_CPRCEN_engine eng) {
    return cerevoice_engPINVOKE.CPRCEN_engine_clear(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng));
  }

  /// <summary>
  /// Lets a managed ChannelCallback serve as the channel callback, passing the engine's HandleRef
  /// to SetCallback. The caller must keep the delegate referenced for as long as the callback can
  /// fire.
  /// </summary>
  public static void SetChannelCallback(SWIGTYPE_p_CPRCEN_engine eng, int chan, cerevoice_eng.ChannelCallback callback) {
    SetCallback(SWIGTYPE_p_CPRCEN_engine.getCPtr(eng), chan, callback);
  }

}
