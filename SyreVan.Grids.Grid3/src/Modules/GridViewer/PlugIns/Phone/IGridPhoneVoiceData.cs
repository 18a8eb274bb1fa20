/*
 * Voice buffer: byte chunks flagged MP3 or not go in, and GetFormat reports the format through out
 * parameters.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
  public interface IGridPhoneVoiceData
  {
    void AddVoiceData(byte[] data, bool isMp3);
    bool GetFormat(out int sampleRate, out int bitsPerSample, out int channels);
  }
}
