namespace SyreVan.Grids.Grid3.Framework.Speech
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

	/// <summary>
	/// Defines a speech service that wraps and extends the functionality of the speech engine layer, in
	/// addition to using configuration settings for pitch, speed, pronunciation dictionary, etc.
	/// </summary>
	public interface ISpeechService
	{
		/// <summary>
		/// Gets or sets whether the public display is muted and will not emit any speech (but still play user interface sounds).
		/// </summary>
		bool PublicMute { get; set; }

		/// <summary>
		/// Gets or sets whether the private display is muted and will not emit any speech (but still play user interface sounds).
		/// </summary>
		bool PrivateMute { get; set; }

		/// <summary>
		/// Gets or sets the public display speech volume as a percentage, using a range of 0 (no sound)
		/// to 100 (maximum sound).
		/// </summary>
		int PublicVolume { get; set; }

		/// <summary>
		/// Gets or sets the private display speech volume as a percentage, using a range of 0 (no sound)
		/// to 100 (maximum sound).
		/// </summary>
		int PrivateVolume { get; set; }

		/// <summary>
		/// Gets or sets the public display speech speed as a percentage, using a range of 0 (slowest)
		/// to 100 (fastest).
		/// </summary>
		int PublicSpeed { get; set; }

		/// <summary>
		/// Gets or sets the private display speech speed as a percentage, using a range of 0 (slowest)
		/// to 100 (fastest).
		/// </summary>
		int PrivateSpeed { get; set; }

		/// <summary>
		/// Gets or sets the public display speech pitch as a percentage, using a range of 0 (lowest)
		/// to 100 (highest).
		/// </summary>
		int PublicPitch { get; set; }

		/// <summary>
		/// Gets or sets the private display speech pitch as a percentage, using a range of 0 (lowest)
		/// to 100 (highest).
		/// </summary>
		int PrivatePitch { get; set; }

		/// <summary>
		/// Speaks the text, if it is not empty, using the specified language's voice, whether to use a private
		/// voice, whether to apply any word replacements defined in the language's pronunciation, and
		/// optionally whether to block until speech is no longer speaking. Cancels any existing speech already occurring.
		/// </summary>
		/// <param name="text">The text to be spoken.</param>
		/// <param name="language">The user's language settings to retrieve language-specific settings from.</param>
		/// <param name="usePrivateVoice">Whether to use a private volume and pitch.</param>
		/// <param name="usePronunciationDictionary">Whether to apply the user-defined pronunciation hard-coded word replacements.</param>
		/// <param name="blockUntilSpeechStopped">Whether to block from returning until SpeechStopped
		/// is raised by the speech engine, indicating that speech has finished on the other thread.</param>
		/// <param name="isSpeakAsYouType">Whether speech has been created while typing within a phrase display.</param>
		/// <param name="isPreview">Whether speech has been generated to preview settings.</param>
		void Speak(
			string text,
			IUserLanguage language,
			Action<int?, int?> wordStartIndexChangedCallback = null,
			bool usePrivateVoice = false,
			bool usePronunciationDictionary = true,
			bool blockUntilSpeechStopped = false,
			CancellationToken cancellationToken = default,
			bool isSpeakAsYouType = false,
			bool isPreview = false);

		void StopSpeaking();

		IEnumerable<SpeechVoiceInfo> GetSortedVoicesForLanguage(string language, bool licencedOnly = false);

		void SetDefaultVoice(UserLanguage language);

		void RefreshLicences();

		void RefreshVoices();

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
		/// Occurs when the collection of speech devices changes (in the event of e.g. a device being disconnected).
		/// </summary>
		event EventHandler DevicesChanged;
	}
}
