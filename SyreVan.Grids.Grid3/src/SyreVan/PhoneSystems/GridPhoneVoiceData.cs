using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;

namespace SyreVan.PhoneSystems
{
    /// <summary>Speech for a call, gathered piece by piece; it is made in the call's own audio format.</summary>
    public class GridPhoneVoiceData : IGridPhoneVoiceData
    {
        public PhoneAudioData AudioData { get; } = new PhoneAudioData();

        public void AddVoiceData(byte[] data, bool isMp3) => AudioData.Add(data, isMp3 ? AudioType.Mp3 : AudioType.Wave);

        public bool GetFormat(out int sampleRate, out int bitsPerSample, out int channels)
        {
            sampleRate = HfpAudioFormat.AudioFormat.SampleRate;
            bitsPerSample = HfpAudioFormat.AudioFormat.BitsPerSample;
            channels = HfpAudioFormat.AudioFormat.Channels;
            return true;
        }
    }
}
