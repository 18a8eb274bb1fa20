namespace SyreVan.Grids.Grid3.Framework.Speech
{
	using System;
	using System.Collections.Generic;
	using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
	using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;

	/// <summary>
	/// This interface allows clients to perform common speech functions and querying
	/// the speech engines available.
	/// </summary>
	public interface ISpeechEngine : IDisposable
	{
		/// <summary>
		/// Occurs when speech has stopped.
		/// </summary>
		event EventHandler SpeechStopped;

		/// <summary>
		/// Occurs when the devices pool has changed.
		/// </summary>
		event EventHandler DevicesChanged;

		/// <summary>
		/// Occurs when the speech engine has moved to a new word during speaking.
		/// </summary>
		event EventHandler<WordPositionChangedEventArgs> WordPositionChanged;

		/// <summary>
		/// Gets a collection of speech voices with a sorted index that is guaranteed not to change
		/// during the entire period that this instance has been initialized.
		/// </summary>
		IEnumerable<SpeechVoiceInfo> Voices { get; }

		/// <summary>
		/// Gets a collection of names of devices that can perform speech.
		/// </summary>
		IEnumerable<string> Devices { get; }

		/// <summary>
		/// Speaks the speed at the specified speed and pitch with the specified voice.
		/// </summary>
		/// <param name="text">The text to speak.</param>
		/// <param name="speed">The speed of the speech, where 100 represents the fastest and 0 the slowest.</param>
		/// <param name="pitch">The pitch of the voice, where 100 represents the highest and 0 the lowest.</param>
		/// <param name="voice">The voice settings to use.</param>
		/// <returns>
		/// The number of milliseconds speech took, or <see langword="null"/> if it could not be determined.
		/// </returns>
		int? Speak(string text, int speed, int pitch, IVoiceSettings voice);

		/// <summary>
		/// Sets system volume to the specified percentages (0 to 100) for the left and right channels.
		/// </summary>
		void SetSystemVolume(int leftVolume, int rightVolume);

		/// <summary>
		/// Stops any speech in progress immediately.
		/// </summary>
		void StopSpeaking();

		void RefreshLicences();

		void RefreshVoices();

		/// <returns><c>True</c> if telemetry data for the voice was retrieved, otherwise <c>false</c>.</returns>
		bool TryGetTelemetryVoiceData(IVoiceSettings voiceSettings, out TelemetryVoiceDto telemetryVoiceDto);

		/// <summary>
		/// Creates a .wav byte array for the specified text with the supplied settings.
		/// </summary>
		/// <param name="text">The text to turn to audio.</param>
		/// <param name="sampleRate">The sample rate of the .wav.</param>
		/// <param name="bitsPerSample">The size of each sample in bits (only applies to PCM format).</param>
		/// <param name="channels">The number of sound channels of the .wav.</param>
		/// <param name="speed">The speed of the speech, where 100 represents the fastest and 0 the slowest.</param>
		/// <param name="pitch">The pitch of the voice, where 100 represents the highest and 0 the lowest.</param>
		/// <param name="voice">The voice settings to use, including the engine id and voice.</param>
		/// <returns>A .wav byte array for the specified text with the supplied settings.</returns>
		byte[] CreateWav(string text, int sampleRate, int bitsPerSample, int channels, int pitch, int speed, IVoiceSettings voice);
	}
}
