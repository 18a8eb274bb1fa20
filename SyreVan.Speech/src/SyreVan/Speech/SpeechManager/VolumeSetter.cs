/*
 * Sets the output volume of every waveOut device index from left and right levels on a 1–100
 * scale.
 */
using System;
using System.Linq;
using NAudio.Wave;

namespace SyreVan.Speech.SpeechManager
{
	static class VolumeSetter
	{
		[System.Runtime.InteropServices.DllImport("winmm.dll")]
		private static extern int waveOutSetVolume(uint hwo, uint dwVolume);

		public static void SetWaveOutVolume(short left, short right)
		{
			//volume range 1-100
			var lefter = (uint)(0xFFFF * (left - 1) / 99.0);
			var righter = (uint)(0xFFFF * (right - 1) / 99.0);

			// Level 1 maps to 0, 100 to 0xFFFF and 50 to 0x7EB4. The left level goes in the low
			// word and the right in the high word.
			var setVolume = lefter | (righter << 16);
			var waveOuts = Enumerable.Range(0, WaveOut.DeviceCount).Select(d => (uint)d).ToArray();

			if (SpeechEngines.SpeechEngines.DebugMode)
				Logger.Instance.InfoFormat("Set device {0} volume to {1} (L{2} R{3})", string.Join(", ", waveOuts.Select(h => h.ToString())), setVolume.ToString("X8"), left, right);

			foreach (var waveOut in waveOuts) {
				var fMMSYSERRError = waveOutSetVolume(waveOut, setVolume);
				// A nonzero result is logged, and the remaining devices are still set.
				if (fMMSYSERRError != 0)
					Logger.Instance.ErrorFormat("Failed to set device {0} volume ({1})", waveOut, fMMSYSERRError);
			}
		}
	}
}
