/*
 * Static helpers map enum members to and from their DescriptionAttribute text, and start or stop
 * the native engine through BabTTS. The file also holds plain field classes for engine,
 * dictionary, licence and phoneme data, a creation exception, and a phoneme list. Load and Release
 * read the static m_bReleased flag to decide whether to call BabTTS.LoadAcaTTS or
 * BabTTS.FreeAcaTTS. Bundle stores its argument in m_licstring and sets m_isbundled, both static
 * fields shared across the process.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;

namespace BriteNia.BabTTSNet
{

    public class Helpers
    {
        /// <summary>
        /// Bundle sets both fields; nothing in these classes resets them.
        /// </summary>
        internal static bool m_isbundled = false;
        internal static string m_licstring = "";

        /// <summary>
        /// Finds the enum member named by ToString and returns its first DescriptionAttribute text,
        /// or the name itself if it has none. A combined flags value prints as "A, B", which
        /// matches no member, so that text is returned as it is.
        /// </summary>
        public static string GetEnumDescription(Enum en)
        {
            MemberInfo[] memberinfo;
            DescriptionAttribute[] attributes;
            memberinfo = en.GetType().GetMember(en.ToString());
            if (memberinfo != null && memberinfo.Length > 0)
            {
                attributes = (DescriptionAttribute[])memberinfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Length > 0)
                    return attributes[0].Description;
            }
            return en.ToString();
        }
        /// <summary>
        /// The reverse lookup: returns the boxed value of the first field that carries a
        /// DescriptionAttribute equal to description. Returns null when no field matches, including
        /// when description is null.
        /// </summary>
        public static object GetEnumValue(Type type, string description)
        {
            int i;
            Object[] attributes;
            // For an enum type this also returns the instance field value__. That field has no
            // DescriptionAttribute, so it is skipped.
            FieldInfo[] fields = type.GetFields();
            for (int j = 0; j < fields.Length; j++)
            {
                FieldInfo field = fields[j];
                attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    for (i = 0; i < attributes.Length; ++i)
                        if (((DescriptionAttribute)attributes[i]).Description.Equals(description))
                            return field.GetValue(null);
                }
            }
            return null;
        }

        /// <summary>
        /// Path text that AcaTTSPath only stores and returns; nothing here checks it.
        /// </summary>
        static string m_dll = "";

        /// <summary>
        /// Defaults to true. Only the ReleaseOnFinalize property reads or writes it here.
        /// </summary>
        static bool m_bReleaseOnFinalize = true;
        static internal bool m_bExplicitLoading = false;
        /// <summary>
        /// Starts true, so the first Load calls LoadAcaTTS. Load and Release never change the flag
        /// themselves.
        /// </summary>
        static internal bool m_bReleased = true;
        public static void Bundle(string licstring)
        {
            Helpers.m_isbundled = true;
            Helpers.m_licstring = licstring;
        }
        public static string AcaTTSPath
        {
            get
            {
                return m_dll;
            }
            set
            {
                m_dll = value;
            }
        }

        public static bool ReleaseOnFinalize
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_bReleaseOnFinalize;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_bReleaseOnFinalize = value;
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Load()
        {
            // When the flag is false, Load returns false without trying to load anything.
            if (m_bReleased)
                return BabTTS.LoadAcaTTS();
            return false;
        }
        public static void Release()
        {
            // Calls FreeAcaTTS only while the flag says the engine is not released; otherwise it
            // does nothing.
            if (!m_bReleased)
                BabTTS.FreeAcaTTS();
        }
    }


    public class BABTTSUNITINFO
    {
        public uint dwPos;
        public uint dwLength;
        public uint dwTimeStamp;
        public uint dwDuration;

    }

    public class BABTTSINFO
    {
        public String Name;
        public String Speaker;
        public String Language;
        public String Version;
        public BabTtsSamplingRate Freq;
        public BabTtsType Type;
        public BabTtsSynth Synth;
        public BabTtsGender Gender;
        public BabTtsAge Age;
        public String Dialect;
        public String Style;
        public uint dwCodePage;
        public uint dwCharset;
        public uint dwSpeed;
        public ushort wLangID;
    }

    public class BABTTSINFO2
    {
        public uint dwStructSize;
        public uint dwStructVersion;
        public String Name;
        public String Speaker;
        public String Base;
        public String NlpEngine;
        public String Language;
        public String LanguageDisplay;
        public String DataVersion;
        public String NlpEngineVersion;
        public BabTtsSamplingRate Freq;
        public BabTtsType Type;
        public BabTtsSynth Synth;
        public BabTtsGender Gender;
        public BabTtsAge Age;
        public String LanguageCode;
        public String LanguageISOCode;
        public String Dialect;
        public ushort wLangID;
        public uint dwCodePage;
        public String Style;
        public uint dwSpeed;
        public String Path;
        public String LanguagePath;
    }

    /// <summary>
    /// Byte fields, so each value lies between 0 and 255.
    /// </summary>
    public class BABTTSMOUTH
    {
        public byte bMouthHeight;
        public byte bMouthWidth;
        public byte bMouthUpturn;
        public byte bJawOpen;
        public byte bTeethUpperVisible;
        public byte bTeethLowerVisible;
        public byte bTonguePosn;
        public byte bLipTension;
    }

    public class BABTTSPHONEINFO
    {
        public uint dwPhoneme;
        public uint dwDuration;
        public uint dwViseme;
        public BABTTSMOUTH mouth;
    }

    public class OverwriteInfo
    {
        public String existing;
        public String replace;
    }

    public class BABTTSDICTINFO
    {
        public String Filename;
        public String Language;
        public String Version;
        public uint dwNumEntries;
        public uint dwRevision;
        public Int32 tCreated;
        public Int32 tModified;
        public BabTtsDictProperties dwProperties;
        public String Description;
        public String Diconame;
    }

    public class BABTTSLICINFO
    {
        public LicRight Right;
        public LicType Type;
        public Int32 dwMaxChannels;
        public Int32 dwCurrentChannels;
        public LicFeatures dwFeatures;
        public uint dwRemainingDays;
    }

    /// <summary>
    /// Carries a fixed message and sets Source to "BabTTSNet" for every instance.
    /// </summary>
    public class TTSCantCreateException : System.ApplicationException
    {
        public TTSCantCreateException() : 
                base("Can't create instance of TTS")
            {
                Source = "BabTTSNet";
            }
    }

    /// <summary>
    /// Immutable phoneme description: all four values are set in the constructor and exposed
    /// read-only. Dispose holds nothing to release.
    /// </summary>
    public class BabPhoneme : System.IDisposable
    {

        private int m_dwID;
        private string m_szEngine;
        private char m_cIPA;
        private string m_szExample;
        /// <summary>
        /// The character is marshalled as a 16-bit unsigned value.
        /// </summary>
        public BabPhoneme(int ID, String engine, [MarshalAs(UnmanagedType.U2)] char cIPA, String example)
        {
            m_dwID = ID;
            m_szEngine = engine;
            m_cIPA = cIPA;
            m_szExample = example;
        }

        public int dwID
        {
            get
            {
                return m_dwID;
            }
        }
        public string szEngine
        {
            get
            {
                return m_szEngine;
            }
        }
        public char cIPA
        {
            [return: MarshalAs(UnmanagedType.U2)]
            get
            {
                return m_cIPA;
            }
        }
        public string szExample
        {
            get
            {
                return m_szExample;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }


    /// <summary>
    /// Indexed list of BabPhoneme objects. Count and NumLoaded both return nItems.
    /// </summary>
    [Description("List of Phonemes")]
    public class BabPhonemes : System.Collections.IEnumerable, System.IDisposable
    {
        int nItems;
        BabPhoneme[] m_phonemesList;
        BabTTS m_tts;
        public BabPhonemes(BabTTS tts)
        {
            m_tts = tts;
            // nItems starts at 0 and no member of this class changes it, so Count is 0 and
            // enumeration yields nothing.
            nItems = 0;
        }

        public int Count
        {
            get
            {
                return nItems;
            }
        }

        public int NumLoaded
        {
            get
            {
                return nItems;
            }
        }

        public BabPhoneme this[int idx]
        {
            get
            {
                return m_phonemesList[idx];
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return new BabPhonemes.MyEnumerator(this);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Zero-based cursor that starts at -1 and is checked against NumLoaded.
        /// </summary>
        public class MyEnumerator : System.Collections.IEnumerator
        {
            private int nIndex;
            private BabPhonemes collection;
            public MyEnumerator(BabPhonemes coll)
            {
                this.collection = coll;
                nIndex = -1;
            }
            public virtual void Reset()
            {
                nIndex = -1;
            }
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Increments, then tests. With NumLoaded at 0, the first call moves to 0 and
                // returns false at once.
                ++nIndex;
                return nIndex < collection.NumLoaded;
            }
            public virtual Object Current
            {
                get
                {
                    if (nIndex >= 0 && nIndex < collection.NumLoaded)
                        return collection[nIndex];
                    throw new InvalidOperationException();
                }
            }

        }

    }
}
