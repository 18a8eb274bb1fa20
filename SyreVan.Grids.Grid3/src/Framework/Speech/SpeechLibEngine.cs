/*
 * Wraps a speech-library engine that this object owns and disposes. The voice list is built once
 * from the engine's voices and kept until RefreshVoices clears it. Speak and CreateWav both go
 * through TrySelectVoice, which finds the voice by settings id, checks its licence, and then sets
 * voice, device, speed and pitch on the one shared engine. They act only when that succeeds. The
 * engine's word-position events are raised again with this object as sender.
 */
namespace SyreVan.Grids.Grid3.Framework.Speech
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using NAudio.Wave;
	using SyreVan.ComponentModel;
	using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
	using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;
	using SyreVan.Speech.SpeechManager;
	using SyreVan.SpeechLib;

	/// <summary>
	/// The program's speech engine over the speech library's bank of engines (<see cref="SpeechEngine"/>): its voices
	/// with their licences, speaking with the voice the settings name, and its audio devices. A voice whose licence
	/// does not let it speak is refused here, since the engines speak with whatever voice they are given.
	/// </summary>
	public sealed class SpeechLibEngine : DisposableBase, ISpeechEngine
	{
		// The longest wait for the next word, per character, before the speech service stops waiting.
		private const int MillisecondsPerCharacter = 150;
		/// <summary>
		/// This is the floor for Speak's returned wait. For example, 10 characters give 10 × 150 =
		/// 1500 ms, which is raised to 2000, while 40 characters give 6000.
		/// </summary>
		private const int MinimumMilliseconds = 2000;

		/// <summary>
		/// Voice, Device, Speed and Pitch on this engine are set again on every TrySelectVoice, so
		/// each call speaks with the settings it was given.
		/// </summary>
		private readonly SpeechEngine _engine;
		/// <summary>
		/// Null until VoiceList is first read, and reset to null by RefreshVoices.
		/// </summary>
		private List<KeyValuePair<SpeechVoiceInfo, Voice>> _voices;

		public SpeechLibEngine(SpeechEngine engine)
		{
			_engine = AddDisposable(engine);
			_engine.WordPosition += OnWordPosition;
			// Without this unsubscription, the disposed engine could still call OnWordPosition.
			AddDisposeAction(() => _engine.WordPosition -= OnWordPosition);
		}

		/// <summary>
		/// Handlers are attached to the engine itself, not stored on this wrapper.
		/// </summary>
		public event EventHandler SpeechStopped
		{
			add => _engine.SpeechStopped += value;
			remove => _engine.SpeechStopped -= value;
		}

		public event EventHandler DevicesChanged;

		public event EventHandler<WordPositionChangedEventArgs> WordPositionChanged;

		/// <summary>
		/// Copied into a new list on each read, so a later refresh does not change a list a caller
		/// already holds.
		/// </summary>
		public IEnumerable<SpeechVoiceInfo> Voices => VoiceList.Select(v => v.Key).ToList();

		public IEnumerable<string> Devices => _engine.Devices;

		/// <summary>
		/// Voices with no id are left out, because settings can only find a voice by its id. A
		/// voice with no licence code gets a NotRequired licence; otherwise its own Licence is
		/// used. Every listed voice counts as installed.
		/// </summary>
		private List<KeyValuePair<SpeechVoiceInfo, Voice>> VoiceList => _voices ??= _engine.Voices
			.Where(v => v.Id != null)
			.Select(v => new KeyValuePair<SpeechVoiceInfo, Voice>(new SpeechVoiceInfo(() => string.IsNullOrEmpty(v.LicenceCode) ? new Licence(LicenceStates.NotRequired, 0) : v.Licence)
			{
				Id = v.Id,
				Name = v.CharacterName,
				LongName = v.LongName,
				Description = v.Description,
				Language = v.LanguageCode,
				Gender = v.Gender,
				Age = v.Age,
				ProductKey = v.LicenceCode,
				CanChangeSpeed = v.CanChangeSpeed,
				CanChangePitch = v.CanChangePitch,
				Version = v.Version,
				Status = DownloadStatus.Installed,
			}, v))
			.ToList();

		/// <summary>
		/// Returns null when nothing is spoken; otherwise returns the longest time to wait for the
		/// next word.
		/// </summary>
		public int? Speak(string text, int speed, int pitch, IVoiceSettings voice)
		{
			if (!TrySelectVoice(voice, speed, pitch))
			{
				return null;
			}
			Logger.Instance.Info($"Speaking '{text}' with '{_engine.Voice.LongName}'.");
			_engine.Speak(text);
			return Math.Max(MinimumMilliseconds, text.Length * MillisecondsPerCharacter);
		}

		/// <summary>
		/// Returns null when the voice can't be selected.
		/// </summary>
		public byte[] CreateWav(string text, int sampleRate, int bitsPerSample, int channels, int pitch, int speed, IVoiceSettings voice)
		{
			return TrySelectVoice(voice, speed, pitch) ? _engine.CreateWav(text, new WaveFormat(sampleRate, bitsPerSample, channels)) : null;
		}

		private bool TrySelectVoice(IVoiceSettings settings, int speed, int pitch)
		{
			// When nothing matches, FirstOrDefault returns a default pair whose Key is null. A
			// null settings gives a null id, which no listed voice has.
			var voice = VoiceList.FirstOrDefault(v => v.Key.Id == settings?.Id);
			if (voice.Key == null)
			{
				Logger.Instance.Warn(string.IsNullOrEmpty(settings?.Id) ? "No voice is chosen: nothing spoken." : $"Voice '{settings.Id}' is not installed: nothing spoken.");
				return false;
			}
			// The voice passes if it is licensed, or if its licence state is NotRequired or Demo.
			// An unlicensed voice with a null licence fails.
			if (!voice.Key.IsLicensed && voice.Key.Licence?.LicenceState is not (LicenceStates.NotRequired or LicenceStates.Demo))
			{
				Logger.Instance.Warn($"Voice '{voice.Key.Name}' is not licensed ({voice.Key.Licence?.LicenceState}): nothing spoken.");
				return false;
			}
			_engine.Voice = voice.Value;
			// Uses the first of the user's devices that the engine currently offers. If none is
			// offered, the engine keeps the device it had before.
			var device = settings.Devices?.FirstOrDefault(d => _engine.Devices.Contains(d));
			if (device != null)
			{
				_engine.Device = device;
			}
			_engine.Speed = (short)speed;
			_engine.Pitch = (short)pitch;
			return true;
		}

		public void SetSystemVolume(int leftVolume, int rightVolume)
		{
			_engine.SetSystemVolume((short)leftVolume, (short)rightVolume);
		}

		public void StopSpeaking()
		{
			_engine.StopSpeaking();
		}

		public void RefreshLicences()
		{
			_engine.RefreshLicences();
		}

		/// <summary>
		/// The engine refreshes first. The cache is cleared so the next read rebuilds it from the
		/// refreshed list, and listeners are told only after that.
		/// </summary>
		public void RefreshVoices()
		{
			_engine.RefreshVoices();
			_engine.RefreshDevices();
			_voices = null;
			DevicesChanged?.Invoke(this, EventArgs.Empty);
		}

		public bool TryGetTelemetryVoiceData(IVoiceSettings voiceSettings, out TelemetryVoiceDto telemetryVoiceDto)
		{
			// Finds the voice the same way TrySelectVoice does.
			var voice = VoiceList.FirstOrDefault(v => v.Key.Id == voiceSettings?.Id).Key;
			telemetryVoiceDto = voice == null ? null : new TelemetryVoiceDto
			{
				SpeechEngine = voice.Id.Split(':')[0],
				VoiceName = voice.Name,
				Language = voice.Language,
				Age = voice.Age,
				Gender = voice.Gender,
			};
			// The id part before its first ':' names the engine, so "a:b" gives "a". An id with no
			// colon is used whole.
			return voice != null;
		}

		private void OnWordPosition(object sender, CharacterPositionEventArgs e)
		{
			WordPositionChanged?.Invoke(this, new WordPositionChangedEventArgs(e.CharacterPosition));
		}
	}
}
