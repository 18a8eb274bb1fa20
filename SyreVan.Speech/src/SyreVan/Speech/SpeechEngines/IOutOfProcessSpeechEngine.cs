/*
 * Speech engine contract extended with a call that sets left and right wave-out volume.
 */
namespace SyreVan.Speech.SpeechEngines;

public interface IOutOfProcessSpeechEngine : ISpeechEngine
{
    void SetWaveOutVolume(short left, short right);
}
