/*
 * Audio gateway feature bits, plus codec IDs. ThreeWayCalling | InBandRingTone | CodecNegotiation
 * is 0x1 | 0x8 | 0x200 = 0x209. The bit order differs from HandsFreeFeatures, where echo
 * cancelling is bit 0 and three-way calling is bit 1, so masks cannot be cast between the two
 * enums.
 */
using System;

namespace SyreVan.GridPhone.HandsFree
{
    [Flags]
    public enum AudioGatewayFeatures
    {
        None = 0,

        /// <summary>
        /// AG functions supported: Three-way calling
        /// </summary>
        ThreeWayCalling = 1 << 0, // 0x00000001,

        /// <summary>
        /// AG functions supported: Echo Cancellation and/or Noise Reduction
        /// </summary>
        EchoCancellingAndNoiseReduction = 1 << 1, // 0x00000002,

        /// <summary>
        /// AG functions supported: Voice recognition activation
        /// </summary>
        VoiceRecognition = 1 << 2, // 0x00000004,

        /// <summary>
        /// AG functions supported: In-band ring-tone capability
        /// </summary>
        InBandRingTone = 1 << 3, // 0x00000008,

        AttachNumberVoiceTag = 1 << 4, // 0x00000010,

        CallRejection = 1 << 5, // 0x00000020,

        EnhancedCallStatus = 1 << 6, // 0x00000040,

        EnhancedCallControl = 1 << 7,// 0x00000080,

        ExtendedErrorResultCodes = 1 << 8,// 0x00000100,

        CodecNegotiation = 1 << 9,// 0x00000200,

        HF_Indicators = 1 << 10,

        eSCO_Settings = 1 << 11,

        Reserved = 1 << 12
        // Bits 13-31: Reserved for future definition
        // 0x00001000
    }

    public enum CodecType
    {
        /// <summary>
        /// None is zero, so an unset codec stays distinct from CVSD (1) and mSBC (2).
        /// </summary>
        None = 0,

        CVSD = 1,

        mSBC = 2
    }
}
