/*
 * Hands-free feature bits. EchoCancellingAndNoiseReduction is bit 0 and ThreeWayCalling is bit 1,
 * swapped relative to AudioGatewayFeatures. CodecNegotiation is 0x80 here but 0x200 there, so
 * values cannot be cast between the two enums.
 */
using System;

namespace SyreVan.GridPhone.HandsFree
{
    [Flags]
    public enum HandsFreeFeatures
    {
        None = 0,

        /// <summary>
        /// HF functions supported: Echo Cancellation and/or Noise Reduction
        /// </summary>
        EchoCancellingAndNoiseReduction = 1 << 0,

        /// <summary>
        /// HF functions supported: Call waiting or three-way calling
        /// </summary>
        ThreeWayCalling = 1 << 1,

        /// <summary>
        /// HF functions supported: CLI presentation capability
        /// </summary>
        CallingLineIdentification = 1 << 2,

        /// <summary>
        /// HF functions supported: Voice recognition activation
        /// </summary>
        VoiceRegognitionActivation = 1 << 3,

        /// <summary>
        /// HF functions supported: Remote volume control
        /// </summary>
        RemoteVolumeControl = 1 << 4,

        /// <summary>
        /// HF functions supported: Enhanced call status
        /// </summary>
        EnhancedCallStatus = 1 << 5,

        /// <summary>
        /// HF functions supported: Enhanced call control
        /// </summary>
        EnhancedCallControl = 1 << 6,

        /// <summary>
        /// CodecNegotiation | HF_Indicators | eSCO_Settings together is 0x80 | 0x100 | 0x200 =
        /// 0x380.
        /// </summary>
        CodecNegotiation = 1 << 7,

        HF_Indicators = 1 << 8,

        eSCO_Settings = 1 << 9,

        Reserved = 1 << 10
        // Bits 11-31: Reserved for future definition
    }
}
