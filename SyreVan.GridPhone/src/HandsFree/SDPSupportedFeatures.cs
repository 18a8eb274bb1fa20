/*
 * Feature bits held in a 16-bit value. The low five bits match HandsFreeFeatures bit for bit. But
 * 0x0020 here is WideBandSpeech, while bit 5 there is EnhancedCallStatus, so only mask & 0x1F of a
 * HandsFreeFeatures value carries over unchanged.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public enum SDPSupportedFeatures : ushort
    {
        /// <summary>
        /// HF functions supported: Echo Cancellation and/or Noise Reduction
        /// </summary>
        ECAndNR = 0x0001,

        /// <summary>
        /// HF functions supported: Call waiting or Three-way calling
        /// </summary>
        CallWaitingOrThreeWayCalling = 0x0002,

        /// <summary>
        /// HF functions supported: CLI presentation capability
        /// </summary>
        CLIPresentationCapability = 0x0004,

        /// <summary>
        /// HF functions supported: Voice Recognition Activation
        /// </summary>
        VoiceRecognitionActivation = 0x0008,

        /// <summary>
        /// HF functions supported: Remote volume control
        /// </summary>
        RemoteVolumeControl = 0x0010,

        /// <summary>
        /// AG functions supported: Wide band speech
        /// </summary>
        WideBandSpeech = 0x0020
    }
}
