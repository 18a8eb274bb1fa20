/*
 * Declares the engine's result codes, voice attributes, open modes, parameters and sampling rates,
 * the flag sets for speaking, writing, import, export and dictionary state, the licence values,
 * and TTSWrap. Result codes are 0 for success and negative for errors.
 */
using System;

namespace BriteNia.BabTTSNet
{
    /// <summary>
    /// Ok equals E_BABTTS_NOERROR and BabTtsUnknownReqId equals E_BABTTS_NOREQUEST, so ToString on
    /// such a value may print either name.
    /// </summary>
    public enum BabTtsError
    {
        E_BABTTS_NOERROR = 0,
        Ok = E_BABTTS_NOERROR,
        E_BABTTS_ERROR = -1,
        E_BABTTS_FILEOPEN = -2,
        E_BABTTS_FILEWRITE = -3,
        E_BABTTS_NOTVALIDLICENSE = -5,
        E_BABTTS_NOTINITIALIZED = -7,
        E_BABTTS_NOTVALIDPARAMETER = -10,
        E_BABTTS_NOREQUEST = -15,
        BabTtsUnknownReqId = E_BABTTS_NOREQUEST,
        E_BABTTS_NOTIMPLEMENTED = -21,
        E_BABTTS_WORDNOTFOUND = -22,
        E_BABTTS_DICTFULL = -23,
    }

    public enum BabTtsGender
    {
        BabTtsMale = 0,
        BabTtsFemale = 1,
        BabTtsNeutral = 2,
    }

    /// <summary>Ages in order, youngest first.</summary>
    public enum BabTtsAge
    {
        /// <summary>
        /// Numbered 1 to 8 in order, so a greater value is an older age; 0 is not a named age.
        /// </summary>
        BabTtsKid1 = 1,
        BabTtsKid2,
        BabTtsKid3,
        BabTtsKid4,
        BabTtsKid5,
        BabTtsTeen,
        BabTtsAdult,
        BabTtsSenior,
    }

    public enum BabTtsOpenModes
    {
        BabTtsMono16k = 0,
        BabTtsMono22k = 1,
    }

    public enum BabTtsParam
    {
        BabTtsMeanPitch = 1,
        BabTtsPitchRange = 2,
        BabTtsLeadingSilence = 3,
        BabTtsTrailingSilence = 4,
    }

    [Flags]
    public enum BabTtsSpeakFlags : uint
    {
        /// <summary>
        /// BabTtsSYNC is 0, which is the absence of ASYNC, so HasFlag(BabTtsSYNC) is true for every
        /// value; ASYNC | PARSE_XML is 0x11.
        /// </summary>
        BabTtsSYNC = 0,
        BabTtsASYNC = 1,
        BabTtsPARSE_XML = 0x10,
    }

    [Flags]
    public enum BabTtsWriteFlags : uint
    {
        BabTtsSS_FILE = 1,
        BabTtsAUDIO_8BIT_PLUS_WAVEFORMATEX = 0x100,
    }

    public enum BabTtsWordType
    {
        BabTtsWordNone = 0,
        BabTtsWordNoun = 1,
        BabTtsWordVerb = 2,
        BabTtsWordAdjective = 3,
        BabTtsWordOther = 4,
    }

    [Flags]
    public enum BabTtsImportFlags : uint
    {
        /// <summary>
        /// Default is 0, with no flag set, and Overwrite is the only bit.
        /// </summary>
        BabTtsImportDefault = 0,
        BabTtsImportOverwrite = 1,
    }

    [Flags]
    public enum BabTtsExportFlags : uint
    {
        BabTtsExportDefault = 0,
    }

    [Flags]
    public enum BabTtsDictProperties : uint
    {
        BabTtsDictNone = 0,
        BabTtsDictEnabled = 1,
        BabTtsDictModified = 2,
    }

    public enum BabTtsSamplingRate
    {
        /// <summary>
        /// The values are the rates in samples per second, so casting a member to int gives the
        /// rate.
        /// </summary>
        BabTts16k = 16000,
        BabTts22k = 22050,
    }

    public enum BabTtsType
    {
        BabTtsDiphone = 0,
        BabTtsUnitSelection = 1,
    }

    public enum BabTtsSynth
    {
        BabTtsMbrola = 0,
        BabTtsSelector = 1,
    }

    public enum LicRight
    {
        LicRightNone = 0,
        LicRightUse = 1,
    }

    public enum LicType
    {
        LicTypeNone = 0,
        LicTypeBundle = 1,
    }

    [Flags]
    public enum LicFeatures
    {
        LicFeaturesNone = 0,
    }

    /// <summary>The engine's handle of a loaded dictionary, as stored by BabDictionary.</summary>
    public struct TTSWrap
    {
        /// <summary>
        /// A 64-bit value, the size that BabDictionary reads through its m_dicohandle pointer.
        /// </summary>
        public long Handle;
    }
}
