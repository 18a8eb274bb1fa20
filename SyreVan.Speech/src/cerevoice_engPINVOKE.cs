// The P/Invoke declarations of the CereVoice engine's C API, which the SWIG binding
// (cerevoice_eng and the proxy classes) calls; the engine is the native library cerevoice_eng.

class cerevoice_engPINVOKE {
  /// <summary>
  /// Each declaration binds by its exact EntryPoint to cerevoice_eng, which the runtime loads on
  /// the first call to any of them. A missing library raises DllNotFoundException, and a missing
  /// symbol raises EntryPointNotFoundException, at that call and not earlier. Renaming a C# method
  /// keeps its binding, while editing EntryPoint changes which symbol is called. The int result
  /// here gets no managed checking.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_channel_get_voice_index", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_channel_get_voice_index(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Both the string argument and the returned string are marshalled as null-terminated UTF-8
  /// through LPUTF8Str, which overrides CharSet.Ansi. A null managed string goes out as a null
  /// pointer, and a null native result comes back as null, so callers must allow for null.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_channel_get_voice_info", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRCEN_channel_get_voice_info(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3);

  /// <summary>
  /// Three ints follow the handle and the leading int, with no managed range checks, so any limits
  /// on them are applied by callers or by native code.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_channel_set_phone_min_max", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_channel_set_phone_min_max(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, int jarg3, int jarg4);

  /// <summary>
  /// The int result comes straight from native code and nothing here turns it into an exception, so
  /// whatever it signals is lost if a caller ignores it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_channel_set_pipe_length", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_channel_set_pipe_length(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, int jarg3);

  /// <summary>
  /// Same signature as CPRCEN_channel_get_voice_index, a handle plus one int, so the compiler
  /// cannot catch one of these being called in place of the other.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_channel_synth_type_usel", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_channel_synth_type_usel(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// The string is converted to UTF-8 for the call, so a name containing é reaches native code as
  /// the bytes C3 A9 and not in the ANSI code page that CharSet.Ansi alone would choose.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_append_to_file", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_channel_append_to_file(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, int jarg4);

  /// <summary>
  /// The channel is a plain int with no managed object tracking it, so nothing on this side stops a
  /// later call from passing the same number after this entry point has run.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_close", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_channel_close(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Signature identical to CPRCEN_engine_channel_append_to_file; only the bound symbol differs, so
  /// swapping the two compiles and runs without complaint.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_force_append_to_file", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_channel_force_append_to_file(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, int jarg4);

  /// <summary>
  /// Returns a raw pointer with no wrapper, and IntPtr.Zero passes through unchecked. The float
  /// argument is 32 bits, so a double must be narrowed to it first.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_interrupt", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_channel_interrupt(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, int jarg4, float jarg5, int jarg6, int jarg7);

  /// <summary>
  /// Takes the same handle-and-channel pair as the close and reset entry points, and returns its
  /// int unchanged.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_no_file", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_channel_no_file(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// The HandleRef keeps the wrapper passed with it reachable until this call returns, so a
  /// finalizer cannot release the native object mid-call; between calls the wrapper's own lifetime
  /// rules apply.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_reset", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_channel_reset(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Unlike CPRCEN_engine_speak, the text arrives as a byte array, so the caller chooses the
  /// encoding and any terminator. Marshalling passes only the array's address and adds no length or
  /// zero byte, and a null array becomes a null pointer. The two trailing ints are the only other
  /// data sent with it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_speak", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_channel_speak(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, byte[] jarg3, int jarg4, int jarg5);

  /// <summary>
  /// The trailing int is passed by value, so native code cannot report anything back through it;
  /// the result int is the only output.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_channel_to_file", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_channel_to_file(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, int jarg4);

  /// <summary>
  /// Takes one handle and nothing else, and the int result is its only output, since no parameter
  /// in this class is passed by ref or out.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_clear", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_clear(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Takes only the channel int, not the two pointers given to CPRCEN_engine_set_callback, so
  /// whatever those pointers refer to is not released through this declaration.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_clear_callback", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_clear_callback(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns void, so a failure cannot be observed here. After this call the native pointer inside
  /// the handle must not reach any other entry point, because HandleRef keeps only the managed
  /// wrapper reachable, not the native engine.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_delete", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRCEN_engine_delete(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Same three-argument shape as the name getter below; only the entry point tells them apart.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_audio_library_description", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRCEN_engine_get_audio_library_description(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, int jarg3);

  /// <summary>
  /// Each call builds a new managed string from the native UTF-8 text, so repeated calls yield
  /// separate string objects.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_audio_library_name", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRCEN_engine_get_audio_library_name(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, int jarg3);

  /// <summary>
  /// Takes one int fewer than the name and description getters, which add a second int after the
  /// same handle and first int.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_audio_library_size", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_get_audio_library_size(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// The pointer comes back untyped, so the caller must already know what it points to; nothing in
  /// the signature carries that information.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_channel_userdata", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_get_channel_userdata(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Takes only the engine handle and returns a raw int, with no index convention applied on this
  /// side.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_max_voice_index", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_get_max_voice_index(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Identical signature to CPRCEN_engine_get_max_voice_index, so only the entry point name shows
  /// which of the two a loop bound is reading.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_voice_count", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_get_voice_count(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Takes no handle, only two UTF-8 strings, so it can be called before any engine pointer exists.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_voice_file_info", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRCEN_engine_get_voice_file_info([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// Same parameter list and return marshalling as CPRCEN_channel_get_voice_info, but the int goes
  /// to the engine-level symbol and not to the channel-level one.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_get_voice_info", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRCEN_engine_get_voice_info(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3);

  /// <summary>
  /// Along with CPRCEN_engine_new and CPRCEN_engine_load_config, this is one of the three
  /// CPRCEN_engine entry points that return a pointer without an existing handle. Its five UTF-8
  /// strings are positional, and any of them may be null, which reaches native code as a null
  /// pointer.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_load([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg5);

  /// <summary>
  /// Two adjacent UTF-8 strings follow the channel int, and only their position fixes their order,
  /// so swapping them still compiles.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_channel_abbreviation", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_channel_abbreviation(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4);

  /// <summary>
  /// Each string is copied to a UTF-8 buffer that is freed once the call returns, so native code
  /// that keeps the text must keep its own copy.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_channel_lexicon", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_channel_lexicon(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4);

  /// <summary>
  /// Takes a single UTF-8 string after the channel int, one fewer than the lexicon and abbreviation
  /// loaders.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_channel_pbreak", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_channel_pbreak(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3);

  /// <summary>
  /// Two UTF-8 strings, as with the lexicon loader; the int result is the only feedback the caller
  /// gets.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_channel_pls", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_channel_pls(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4);

  /// <summary>
  /// Takes six positional UTF-8 strings and no handle. The returned IntPtr is not wrapped, so any
  /// cleanup depends on how the caller stores it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_config", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_load_config([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg5, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg6);

  /// <summary>
  /// Unlike the channel loaders above, takes only one string after the int.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_user_abbreviations", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_user_abbreviations(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3);

  /// <summary>
  /// Same signature as CPRCEN_engine_load_user_abbreviations; the two differ only in the native
  /// symbol they reach.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_user_lexicon", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_user_lexicon(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3);

  /// <summary>
  /// Argument types run string, string, int, then four strings, so adjacent strings can be swapped
  /// without a compile error. Check each position against the native order when changing a call.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_voice", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_voice(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, int jarg4, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg5, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg6, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg7, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg8);

  /// <summary>
  /// Four UTF-8 strings and then an int, an order that differs from CPRCEN_engine_load_voice, where
  /// the int sits third, so moving a call between the two means rearranging its arguments.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_load_voice_licensestr", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_load_voice_licensestr(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg5, int jarg6);

  /// <summary>
  /// Takes nothing and returns a raw pointer, which the caller must wrap in a HandleRef before any
  /// entry point here can take it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_new", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_new();

  /// <summary>
  /// Returns an int, the same type that every channel entry point here takes as its second
  /// argument.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_open_channel", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_open_channel(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg4, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg5);

  /// <summary>
  /// Both argument and result are plain ints, so nothing in the types tells a voice index from a
  /// channel number.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_open_channel_with_voice", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_open_channel_with_voice(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Needs only the engine handle and, like the other openers, returns a plain int.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_open_default_channel", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_open_default_channel(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The two extra HandleRefs keep their wrappers reachable only until this call returns. If native
  /// code keeps the pointers for later callbacks, whatever they point to must be kept alive and
  /// unmoved by other means, such as a pinned GCHandle or a delegate held in a field.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_set_callback", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_set_callback(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, global::System.Runtime.InteropServices.HandleRef jarg3, global::System.Runtime.InteropServices.HandleRef jarg4);

  /// <summary>
  /// Here the text is a managed string sent as UTF-8 with a terminating zero byte, so "héllo"
  /// arrives as six bytes plus the zero. CPRCEN_engine_channel_speak takes a byte array instead.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_speak", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_engine_speak(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// Two adjacent UTF-8 strings with nothing in their types to tell them apart, so an
  /// argument-order slip compiles and only shows at run time.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_speak_to_file", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_speak_to_file(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg3);

  /// <summary>
  /// The index is a plain int, so the managed side keeps no record of which voices are loaded.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_unload_voice", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_unload_voice(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns an int, not a bool, so no bool marshalling applies and the caller decides which values
  /// count as valid.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_engine_valid_voice_index", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_engine_valid_voice_index(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Needs no engine and no arguments, so calling it, or the minor and revision getters, forces the
  /// library to load and surfaces DllNotFoundException before any engine is created.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_major_version", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_major_version();

  /// <summary>
  /// Same empty signature as CPRCEN_major_version, so a caller wanting all three numbers makes
  /// three separate calls.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_minor_version", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_minor_version();

  /// <summary>
  /// Last of the argument-free version getters; its int is returned as is.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_revision_number", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_revision_number();

  /// <summary>
  /// Reads one int field through the wrapped pointer. The handle must refer to a live wav object,
  /// such as one from new_CPRCEN_wav, and not to one already passed to delete_CPRCEN_wav.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_wav_sample_rate_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_wav_sample_rate_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns void, and the int is passed as given with no managed validation, so 0 or negative
  /// rates are not rejected here.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_wav_sample_rate_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRCEN_wav_sample_rate_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// The size crosses as a 32-bit int, so values above 2147483647 cannot pass through this getter
  /// or its setter.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_wav_size_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRCEN_wav_size_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Sets the size separately from the wavdata pointer. Nothing in these declarations ties the two
  /// together, so keeping them consistent falls to the caller.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_wav_size_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRCEN_wav_size_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns the stored data pointer untyped. Reading the data means copying from it with Marshal
  /// methods, and the number of items to copy has to come from elsewhere, such as the size getter.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_wav_wavdata_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRCEN_wav_wavdata_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The second HandleRef keeps its wrapper alive only during this call. Once the pointer is stored
  /// natively, its owner must keep that memory alive for as long as the wav object uses it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRCEN_wav_wavdata_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRCEN_wav_wavdata_set(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Like every CPRC_abuf entry point, it takes the buffer as its first HandleRef.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_added_wav_sz", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_added_wav_sz(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Takes two buffer handles and returns a raw pointer. The signature does not show whether the
  /// result is one of the inputs or a new buffer, so the caller must settle who owns it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_append", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_abuf_append(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Returns an untyped pointer; if it is a separate copy, releasing it needs its own
  /// CPRC_abuf_delete call.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_copy", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_abuf_copy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns void; the native pointer in the handle must not be passed to any CPRC_abuf entry point
  /// after this.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_delete", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_delete(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Both ints are positional and unchecked here, and the returned pointer comes back raw.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_extract", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_abuf_extract(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2, int jarg3);

  /// <summary>
  /// Returns a raw pointer, which must be wrapped in a HandleRef with an owning object before any
  /// accessor here can take it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_get_trans", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_abuf_get_trans(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// A function form next to the _get and _set pair below; all three take the same single handle.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_disney_viseme", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_disney_viseme(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns the int as stored, with no enum mapping on this side.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_disney_viseme_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_disney_viseme_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns void, so a rejected value is not reported back.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_disney_viseme_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_disney_viseme_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Its int crosses as a plain 4-byte value, with no bool conversion applied.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_done", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_done(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Same signature as the _get form below, so either symbol fits the same call site.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_end", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern float CPRC_abuf_trans_end(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// A single-precision value widens inexactly: 0.1f becomes 0.10000000149011612 as a double.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_end_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern float CPRC_abuf_trans_end_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// An int with its own entry point; nothing here converts between it and the float end value.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_end_sample", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_end_sample(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_end_sample_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_end_sample_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// No check ties the value set here to the float set by CPRC_abuf_trans_end_set.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_end_sample_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_end_sample_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Takes a float, so a double argument needs an explicit cast in C#.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_end_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_end_set(global::System.Runtime.InteropServices.HandleRef jarg1, float jarg2);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_len_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_len_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_len_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_len_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// As with the viseme and sapi fields, this phone id has a function form plus a _get/_set pair
  /// over the same handle.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_mac_phoneid", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_mac_phoneid(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_mac_phoneid_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_mac_phoneid_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_mac_phoneid_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_mac_phoneid_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_mk", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_mk(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Each call decodes the native UTF-8 into a new managed string, so results must be compared by
  /// string equality, not by reference.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_name", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRC_abuf_trans_name(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_name_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRC_abuf_trans_name_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The UTF-8 buffer built for the argument lives only for this call, so any name the native side
  /// keeps must be its own copy.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_name_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_name_set(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// A null native string comes back as null, so callers reading the phone should allow for it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_phone_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)]
  public static extern string CPRC_abuf_trans_phone_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The same temporary-buffer rule as for CPRC_abuf_trans_name_set applies to this string.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_phone_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_phone_set(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// A function over the handle returning an int, separate from the char-typed stress field below.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_phone_stress", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_phone_stress(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_pidx_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_pidx_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_pidx_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_pidx_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Same shape as the mac_phoneid trio, so only the symbol name selects which id is read.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sapi_phoneid", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_sapi_phoneid(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sapi_phoneid_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_sapi_phoneid_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sapi_phoneid_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_sapi_phoneid_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// The sapi viseme trio mirrors the disney one above in every type.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sapi_viseme", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_sapi_viseme(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sapi_viseme_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_sapi_viseme_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sapi_viseme_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_sapi_viseme_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns the float start value; CPRC_abuf_trans_start_sample gives an int through a separate
  /// call, and nothing here converts between them.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_start", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern float CPRC_abuf_trans_start(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_start_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern float CPRC_abuf_trans_start_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_start_sample", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_start_sample(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_start_sample_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_start_sample_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Setting this int and setting the float start are separate calls, and nothing here keeps them
  /// in step.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_start_sample_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_start_sample_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_start_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_start_set(global::System.Runtime.InteropServices.HandleRef jarg1, float jarg2);

  /// <summary>
  /// Under CharSet.Ansi a char crosses as one byte, not a UTF-16 unit, so '1' is sent as 0x31, and
  /// bytes above 0x7F go through the system ANSI code page.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_stress_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern char CPRC_abuf_trans_stress_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The same one-byte rule applies when writing, so characters outside that code page cannot be
  /// stored faithfully.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_stress_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_stress_set(global::System.Runtime.InteropServices.HandleRef jarg1, char jarg2);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sylval_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_sylval_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// sylval travels as a plain int both ways, with no managed validation.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sylval_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_sylval_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_sz", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_sz(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Type has the usual function form plus the _get/_set pair below, all int-valued.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_type", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_type(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_type_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_trans_type_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_trans_type_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPRC_abuf_trans_type_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns one 16-bit signed value per call, from -32768 to 32767, so reading n values this way
  /// takes n native calls.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern short CPRC_abuf_wav(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns an untyped pointer. If it holds 16-bit values like those from CPRC_abuf_wav, copying
  /// 22050 of them needs Marshal.Copy into a short[22050], which is 44100 bytes.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav_data", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_abuf_wav_data(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Its int is returned unchanged, so a caller polling it has to repeat the native call each time.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav_done", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_wav_done(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav_mk", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_wav_mk(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Another untyped pointer; nothing here ties its lifetime to the buffer handle it came from.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav_mk_data", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_abuf_wav_mk_data(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav_srate", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_wav_srate(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Marshal.Copy counts in elements of the target array, not in bytes, so the count to pass there
  /// depends on the element type chosen.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_abuf_wav_sz", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_abuf_wav_sz(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The string goes out as UTF-8, and the int result is the only sign of how the append went.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_riff_append", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_riff_append(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// Returns a raw pointer with no size alongside it from this call.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_riff_buffer", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPRC_riff_buffer(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The string goes out as UTF-8 with a terminating zero, and the returned int comes back without
  /// any exception on this side.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_riff_save", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_riff_save(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// Same signature as CPRC_riff_save, so only the entry point decides which of the two runs.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPRC_riff_save_trans", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPRC_riff_save_trans(global::System.Runtime.InteropServices.HandleRef jarg1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string jarg2);

  /// <summary>
  /// The double underscore is part of the native symbol and must stay exactly as written in
  /// EntryPoint.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPTP_fixedbuf__buffer_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr CPTP_fixedbuf__buffer_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Stores one wrapped pointer into another; once the call returns, the second HandleRef no longer
  /// keeps its wrapper alive.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPTP_fixedbuf__buffer_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPTP_fixedbuf__buffer_set(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPTP_fixedbuf__size_get", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern int CPTP_fixedbuf__size_get(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Sets the size separately from the buffer pointer; the two are independent calls.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPTP_fixedbuf__size_set", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPTP_fixedbuf__size_set(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// A distinct symbol from delete_CPTP_fixedbuf below, although both take one handle and return
  /// void; only EntryPoint says which one is called.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="CPTP_fixedbuf_delete", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void CPTP_fixedbuf_delete(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Pairs with new_CPRCEN_wav; afterwards the handle's pointer must not reach any CPRCEN_wav
  /// accessor.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="delete_CPRCEN_wav", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void delete_CPRCEN_wav(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Pairs with new_CPRC_abuf_trans and returns nothing, so a failed release is not visible here.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="delete_CPRC_abuf_trans", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void delete_CPRC_abuf_trans(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Counterpart to new_CPTP_fixedbuf at the end of the class.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="delete_CPTP_fixedbuf", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern void delete_CPTP_fixedbuf(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns an unwrapped pointer, and nothing in this class frees it automatically, so releasing
  /// it takes delete_CPRCEN_wav.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="new_CPRCEN_wav", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr new_CPRCEN_wav();

  /// <summary>
  /// Same shape as the other new_ entry points: no arguments and a raw IntPtr result.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="new_CPRC_abuf_trans", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr new_CPRC_abuf_trans();

  /// <summary>
  /// Nothing wraps this result, so if it is stored only as an IntPtr, its release depends entirely
  /// on a matching delete call.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("cerevoice_eng", EntryPoint="new_CPTP_fixedbuf", CharSet=global::System.Runtime.InteropServices.CharSet.Ansi)]
  public static extern global::System.IntPtr new_CPTP_fixedbuf();
}
