/*
 * Lists DirectSound output devices and picks an output for a speech chunk by matching its
 * requested device names against output names. DirectSoundOutDevices rebuilds a shared static list
 * on each read, with EnumCallback adding one entry per device. GetOutput returns the first
 * requested name that matches, and GetOutputWaveDeviceId turns that match into an index among the
 * devices after the first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace SyreVan.Speech.SpeechManager
{
	static class DeviceMapper
	{
		private delegate bool DSEnumCallback(IntPtr lpGuid, IntPtr lpcstrDescription, IntPtr lpcstrModule, IntPtr lpContext);

		[DllImport("dsound.dll", EntryPoint = "DirectSoundEnumerateW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private static extern void DirectSoundEnumerate(DSEnumCallback lpDSEnumCallback, IntPtr lpContext);

		private static List<DirectSoundDeviceInfo> _devices;

		public static List<DirectSoundDeviceInfo> DirectSoundOutDevices
		{
			get
			{
				// The list is replaced on every read, so callers get a fresh enumeration and the
				// callback appends to whichever list is current.
				_devices = new List<DirectSoundDeviceInfo>();
				DirectSoundEnumerate(new DSEnumCallback(EnumCallback), IntPtr.Zero);

				return _devices;
			}
		}

		static bool EnumCallback(IntPtr lpGuid, IntPtr lpcstrDescription, IntPtr lpcstrModule, IntPtr lpContext)
		{
			var info = new DirectSoundDeviceInfo();

			//if the GUID pointer is null, this is the "primary" device
			if (lpGuid == IntPtr.Zero)
				info.Guid = Guid.Empty;
			else {
				var guidBytes = new byte[16];
				Marshal.Copy(lpGuid, guidBytes, 0, 16);
				info.Guid = new Guid(guidBytes);
			}

			info.Description = Marshal.PtrToStringUni(lpcstrDescription);
			info.ModuleName = Marshal.PtrToStringUni(lpcstrModule);

			_devices.Add(info);

			// Returning true tells DirectSound to keep enumerating.
			return true;
		}

		public static T GetOutput<T>(SpeechChunk speechChunk, IEnumerable<T> audioOutputs, Func<T, string> getAudioOutputName) where T : class
		{
			T audioOutput = null;
			// A chunk with no requested devices returns null without a warning.
			if (speechChunk.Devices.Length != 0) {
				foreach (var device in speechChunk.Devices) {
					audioOutput = audioOutputs.FirstOrDefault(o => getAudioOutputName(o) == device);
					if (audioOutput != null)
						return audioOutput;
				}

				if (audioOutput == null)
					Logger.Instance.WarnFormat("Device(s) '{0}' not found in: '{1}'", string.Join("', '", speechChunk.Devices), string.Join("', '", audioOutputs.Select(o => getAudioOutputName(o))));
			}

			return audioOutput;
		}

		public static int GetOutputWaveDeviceId(SpeechChunk speechChunk)
		{
			if (speechChunk.WavStream == null) {
				// The first enumerated entry is dropped and the index is counted in the shortened
				// list: [primary, Speakers, Headphones] with "Headphones" requested yields 1. A
				// chunk with a WAV stream, or no match, yields 0.
				var directDevices = DirectSoundOutDevices.Skip(1).ToList();
				var waveOut = GetOutput<DirectSoundDeviceInfo>(speechChunk, directDevices, d => d.Description);
				if (waveOut != null)
					return directDevices.IndexOf(waveOut);
			}

			return 0;
		}
	}
}
