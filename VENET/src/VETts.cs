/*
 * Interop declarations for a native speech engine: enums for messages, mark types, parameter
 * identifiers and read, text and character modes; sequential-layout structs for version,
 * information and output data; and the delegate type for the output callback. Several enums give a
 * second name to a value. The structs depend on field order and fixed string lengths taken from
 * constants on VETts.
 */
using System;
using System.Runtime.InteropServices;

namespace VENET
{
    public enum VE_MARKTYPE
    {
        /// <summary>
        /// Each member is a distinct single bit, so the values can be combined with OR even though
        /// the enum has no Flags attribute.
        /// </summary>
        VE_MRK_TEXTUNIT = 0x00000001,   
        VE_MRK_WORD = 0x00000002,       
        VE_MRK_PHONEME = 0x00000004,    
        VE_MRK_BOOKMARK = 0x00000008,   
        VE_MRK_PROMPT = 0x00000010,      
        /// <summary>
        /// The alias shares a value with VE_MRK_WORD, and Enum.ToString on that value may return
        /// either name.
        /// </summary>
        VE_MARKWORD = VE_MRK_WORD
    }
    public enum VE_MSG
    {
        /// <summary>
        /// These are also distinct single bits; VE_MSPEECHDONE below shares the value of
        /// VE_MSG_ENDPROCESS.
        /// </summary>
        VE_MSG_BEGINPROCESS = 0x0001,    
        VE_MSG_ENDPROCESS = 0x0002,      
        VE_MSG_PROCESS = 0x0004,         
        VE_MSG_OUTBUFREQ = 0x0008,       
        VE_MSG_OUTBUFDONE = 0x0010,      
        VE_MSG_STOP = 0x0020,            
        VE_MSG_PAUSE = 0x0040,           
        VE_MSG_RESUME = 0x0080,          
        VE_MSG_TAIBEGIN = 0x0100,        
        VE_MSG_TAIEND = 0x0200,          
        VE_MSG_TAIBUFREQ = 0x0400,       
        VE_MSG_TAIBUFDONE = 0x0800,       
        VE_MSPEECHDONE = VE_MSG_ENDPROCESS
    }
    /// <summary>
    /// The callback receives the instance handle as IntPtr, a message, an int parameter and a
    /// VE_OUTDATA struct passed by value.
    /// </summary>
    public unsafe delegate NUAN_ERROR VE_OUTPUTDEVICE(IntPtr hTtsInst, VE_MSG Msg, int Param, VE_OUTDATA OutData);
    /// <summary>
    /// The identifiers run in order from 0x0001 to 0x0018. The VPI names are aliases, for example
    /// VPI_PITCH equals VE_PARAM_PITCH at 0x000A.
    /// </summary>
    public enum VE_PARAMID
    {
        VE_PARAM_LANGUAGE = 0x0001,             
        VE_PARAM_VOICE = 0x0002,                
        VE_PARAM_VOICE_OPERATING_POINT = 0x0003,
        VE_PARAM_FREQUENCY = 0x0004,            
        VE_PARAM_EXTRAESCLANG = 0x0005,         
        VE_PARAM_EXTRAESCTN = 0x0006,           
        VE_PARAM_TYPE_OF_CHAR = 0x0007,         
        VE_PARAM_VOLUME = 0x0008,               
        VE_PARAM_SPEECHRATE = 0x0009,           
        VE_PARAM_PITCH = 0x000A,                
        VE_PARAM_WAITFACTOR = 0x000B,           
        VE_PARAM_READMODE = 0x000C,             
        VE_PARAM_TEXTMODE = 0x000D,             
        VE_PARAM_MAX_INPUT_LENGTH = 0x000E,     
        VE_PARAM_LIDSCOPE = 0x000F,             
        VE_PARAM_LIDVOICESWITCH = 0x0010,       
        VE_PARAM_LIDMODE = 0x0011,              
        VE_PARAM_LIDLANGUAGES = 0x0012,         
        VE_PARAM_MARKER_MODE = 0x0013,          
        VE_PARAM_INITMODE = 0x0014,             
        VE_PARAM_VOP_VERSION = 0x0015,          
        VE_PARAM_DISABLE_FINAL_SILENCE = 0x0016,
        VPI_VOICE_NAME = VE_PARAM_VOICE,
        VPI_VOICE_NAME_EX2 = 0x0017,
        VPI_VDATA_DIR = 0x0018,
        VPI_PITCH = VE_PARAM_PITCH,
        VPI_SPEECH_RATE = VE_PARAM_SPEECHRATE,
        VPI_WORD_MARK = VE_PARAM_MARKER_MODE
    }

    public enum VE_PCMSTAT
    {
        VE_PCMSTAT_TXTUNIT_NEW = 0x0001,    
        VE_PCMSTAT_TXTUNIT_MID = 0x0002,    
        VE_PCMSTAT_DONE = 0xFFFF            
    }
    /// <summary>
    /// Three bytes laid out in declared order with no padding between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VE_PRODUCT_VERSION
    {
        public byte major;  
        public byte minor;  
        public byte maint;  
    }
    public enum VE_READMODE
    {
        /// <summary>
        /// Numbering starts at 1, so default(VE_READMODE) is 0, which is not a named member; the
        /// same holds for VE_TAITYPE, VE_TEXTMODE and VE_TYPE_OF_CHAR.
        /// </summary>
        VE_READMODE_SENT = 1,   
        VE_READMODE_CHAR = 2,   
        VE_READMODE_WORD = 3,   
        VE_READMODE_LINE = 4    
    }
    public enum VE_TAITYPE
    {
        VE_TAI_TEXTUNIT = 1,    
        VE_TAI_BOOKMARK = 2     
    }
    public enum VE_TEXTFORMAT
    {
        VE_NORM_TEXT = 0,   
        VE_SSML_TEXT = 1,    
        /// <summary>
        /// VTF_TEXT is an alias of VE_NORM_TEXT, and as 0 it is also the enum's default value.
        /// </summary>
        VTF_TEXT = VE_NORM_TEXT
    }
    public enum VE_TEXTMODE
    {
        VE_TEXTMODE_STANDARD = 1,   
        VE_TEXTMODE_SMS = 2         
    }
    public enum VE_TYPE_OF_CHAR
    {
        VE_TYPE_OF_CHAR_UTF16 = 1,  
        VE_TYPE_OF_CHAR_UTF8 = 2    
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct VE_NTSINFO
    {
        /// <summary>
        /// ByValTStr marshals the string as a fixed character array inside the struct, SizeConst
        /// characters long, and the struct's character set decides the character width.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VETts.NUAN_MAX_INFO_VERSION_LEN)]
        public string szVersion;
    };

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct VE_OUTDATA
    {
        /// <summary>
        /// With sequential layout the field order here sets the native layout.
        /// </summary>
        public VE_AUDIOFORMAT eAudioFormat; 
        public int cntPcmBufLen;            
        public byte[] pOutPcmBuf;            
        public int cntMrkListLen;           
        public VE_MARKINFO[] pMrkList;      
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct VE_SPEECHDBINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VETts.NUAN_MAX_INFO_VERSION_LEN)]
        public string szVersion;                                    
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VETts.NUAN_SPEECH_RESOURCE_NAME_LEN)]
        public string szLanguage;                                   
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VETts.NUAN_SPEECH_RESOURCE_NAME_LEN)]
        public string szVoiceName;                                  
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VETts.NUAN_SPEECH_RESOURCE_NAME_LEN)]
        public string szVoiceOperatingPoint;                        
        /// <summary>
        /// A two-byte unsigned field placed after the fixed-length strings.
        /// </summary>
        public UInt16 u16Freq;                                      
    };
}
