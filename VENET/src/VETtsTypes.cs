/*
 * Declares the value types of a text-to-speech binding: result codes, audio formats, and records
 * for marks, languages, voices and parameters, where only VE_MARKINFO fixes its field order for
 * marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace VENET
{
    public enum NUAN_ERROR
    {
        NUAN_OK = 0,
        NUAN_E_INVALIDHANDLE,
        NUAN_E_INVALIDARG,
        NUAN_E_NOTFOUND,
        NUAN_E_WRONG_STATE,
        NUAN_E_NULLPOINTER,
        NUAN_E_TTS_USERSTOP,
        /// <summary>
        /// An alias, not a new code: NUAN_E_USERSTOP and NUAN_E_TTS_USERSTOP both equal 6, so a
        /// switch over this enum cannot have case labels for both.
        /// </summary>
        NUAN_E_USERSTOP = NUAN_E_TTS_USERSTOP
    }

    public enum VE_AUDIOFORMAT
    {
        VE_16LINEAR = 0,
        VE_8MULAW = 1,
        VE_8ALAW = 2
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VE_MARKINFO
    {
        public VE_MARKTYPE eMrkType;
        public uint cntSrcPos;
        public uint cntSrcTextLen;
        public uint cntDestPos;
        public uint cntDestLen;
    }

    public struct VE_LANGUAGE
    {
        public string szLanguage;
        public string szLanguageTLW;
        public string szVersion;
    }

    public struct VE_VOICEINFO
    {
        public string szVersion;
        public string szLanguage;
        public string szVoiceName;
        public string szVoiceAge;
        public string szVoiceType;
    }

    public struct VE_PARAM
    {
        public VE_PARAMID eID;
        public string szStringValue;
        public ushort usValue;

        /// <summary>
        /// Each constructor sets one value and clears the other, to null or 0.
        /// </summary>
        public VE_PARAM(VE_PARAMID id, string value)
        {
            eID = id;
            szStringValue = value;
            usValue = 0;
        }

        public VE_PARAM(VE_PARAMID id, ushort value)
        {
            eID = id;
            szStringValue = null;
            usValue = value;
        }
    }
}
