/*
 * Disposable sound player offering tones by frequency and duration, asynchronous playback of a
 * stream supplied through a Func, volume, right-channel-only output and a stop event.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Services
{
  public interface ISoundPlayer : IDisposable
  {
    event EventHandler PlaybackStopped;

    bool UseRightChannelOnly { get; set; }
    float Volume { get; set; }
    void PlaySound(int[] frequencies, int milliseconds);
    void PlaySoundAsync(bool waitUntilStopped = false);
    void PlaySoundAsync(Func<System.IO.Stream> data, string fileName, bool waitUntilStopped = false);
    void StopSound();
  }
}
