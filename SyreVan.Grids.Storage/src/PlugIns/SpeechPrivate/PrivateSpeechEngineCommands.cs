/*
 * Declares the command definitions for the private audio-feedback voice. These cover volume up,
 * volume down, mute and set volume, three obsolete speed and pitch step commands, and option
 * commands for volume, speed and pitch. Every class is a singleton with a private constructor,
 * reached through a lazily filled static Instance property, and each places itself in the
 * SpeechPrivateVoice category. The types carry metadata only: IDs under the "Speech.Auditory"
 * prefix, translated texts, sort indices, execution types, repeat and browser flags, and symbol
 * file names. None of the code shown here changes any volume, speed or pitch itself.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Translation;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.SpeechPrivate
{
	#region private volume
	/// <summary>
	/// Volume step-up command. It is hidden from the browser, allowed to auto-repeat and runs
	/// asynchronously.
	/// </summary>
	public class IncreasePrivateVolumeCommandDefinition : CommandDefinition
	{
		/// <summary>
		/// Shared instance. It is null until Instance is first read.
		/// </summary>
		private static IncreasePrivateVolumeCommandDefinition _instance;

		public static IncreasePrivateVolumeCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new IncreasePrivateVolumeCommandDefinition();

				return _instance;
			}
		}

		public override bool IsDisplayedInBrowser { get { return false; } }
		public override string ID { get { return "Speech.AuditoryVolumeUp"; } }

		public override string DisplayName { get { return T("Louder", "Speech"); } }
		/// <summary>
		/// Returns DisplayDescription, so the short and long texts are the same translated string.
		/// Changing the long text changes both.
		/// </summary>
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		/// <summary>
		/// The 10% figure exists only in this text. No step size is defined in this class.
		/// </summary>
		public override string DisplayDescription { get { return T("Increase the audio feedback speech volume by 10%.", "Speech"); } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override int SortIndex { get { return 3; } }
		/// <summary>
		/// Returns Asynchronous whatever the parameters hold; the argument is not read.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		/// <summary>
		/// Three symbol file names in a fixed order. The language argument is not used.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "headphones_plus.wmf";
			yield return "add.wmf";
			yield return "lion.wmf";
		}

		private IncreasePrivateVolumeCommandDefinition() { }
	}

	/// <summary>
	/// Mirror of the increase command with its own ID, texts and symbols. SortIndex 4 places it
	/// right after the increase command's 3.
	/// </summary>
	public class DecreasePrivateVolumeCommandDefinition : CommandDefinition
	{
		private static DecreasePrivateVolumeCommandDefinition _instance;

		public static DecreasePrivateVolumeCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new DecreasePrivateVolumeCommandDefinition();

				return _instance;
			}
		}

		public override bool IsDisplayedInBrowser { get { return false; } }
		public override string ID { get { return "Speech.AuditoryVolumeDown"; } }

		public override string DisplayName { get { return T("Quieter", "Speech"); } }
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		public override string DisplayDescription { get { return T("Decrease the audio feedback volume by 10%.", "Speech"); } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override int SortIndex { get { return 4; } }
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "headphones_minus.wmf";
			yield return "subtract.wmf";
			yield return "mouse_1.wmf";
		}

		private DecreasePrivateVolumeCommandDefinition() { }
	}

	/// <summary>
	/// Mute command built on ToggleCommandDefinition. It adds an indicator description and on/off
	/// option texts.
	/// </summary>
	public class MutePrivateVolumeCommandDefinition : ToggleCommandDefinition
	{
		private static MutePrivateVolumeCommandDefinition _instance;

		public static MutePrivateVolumeCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new MutePrivateVolumeCommandDefinition();

				return _instance;
			}
		}

		/// <summary>
		/// It does not override IsDisplayedInBrowser or IsValidAutoRepeatCommand, so both values
		/// come from the toggle base.
		/// </summary>
		public override string ID { get { return "Speech.AuditoryMute"; } }

		public override string DisplayName { get { return T("Mute", "Speech"); } }
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		public override string DisplayDescription { get { return T("Mute audio feedback.", "Speech"); } }
		public override string DisplayIndicatorDescription { get { return T("Change colour when muted.", "Speech"); } }
		public override string OnOptionText { get { return T("Mute on", "Speech"); } }
		public override string OffOptionText { get { return T("Mute off", "Speech"); } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override int SortIndex { get { return 5; } }
		/// <summary>
		/// Like the step commands, it reports Asynchronous execution for every parameter set.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "headphones_off.wmf";
		}

		private MutePrivateVolumeCommandDefinition() { }
	}

	/// <summary>
	/// Set-volume command built on SetVolumeCommandDefinitionBase. It does not override
	/// GetExecutionType, so the base decides how it runs.
	/// </summary>
	public class SetPrivateVolumeCommandDefinition : SetVolumeCommandDefinitionBase
	{
		private static SetPrivateVolumeCommandDefinition _instance;

		public static SetPrivateVolumeCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new SetPrivateVolumeCommandDefinition();

				return _instance;
			}
		}

		public override bool IsDisplayedInBrowser { get { return false; } }
		public override string ID { get { return "Speech.AuditorySetVolume"; } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		/// <summary>
		/// SortIndex 2 is the same value that SpeechPrivateVolumeCommandDefinition uses.
		/// </summary>
		public override int SortIndex { get { return 2; } }

		public override string DisplayName { get { return T("Set volume", "Speech"); } }
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		public override string DisplayDescription { get { return T("Set the audio feedback volume.", "Speech"); } }

		/// <summary>
		/// Five headphone symbol names, yielded in order from "headphones_3" down to "headphones_0"
		/// and then the plain name.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "headphones_3.wmf";
			yield return "headphones_2.wmf";
			yield return "headphones_1.wmf";
			yield return "headphones_0.wmf";
			yield return "headphones.wmf";
		}

		private SetPrivateVolumeCommandDefinition() { }
	}
	#endregion

	#region private speed and pitch
	/// <summary>
	/// The Obsolete attribute makes any reference to this class produce a build warning carrying
	/// the given message. The class is also hidden from the browser.
	/// </summary>
	[Obsolete("Replaced by PrivateSpeedCommandDefinition")]
	public class IncreasePrivateSpeedCommandDefinition : CommandDefinition
	{
		private static IncreasePrivateSpeedCommandDefinition _instance;

		public override bool IsDisplayedInBrowser { get { return false; } }
		public static IncreasePrivateSpeedCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new IncreasePrivateSpeedCommandDefinition();

				return _instance;
			}
		}
		public override string ID { get { return "Speech.AuditorySpeedUp"; } }

		public override string DisplayName { get { return T("Faster", "Speech"); } }
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		public override string DisplayDescription { get { return T("Increase the audio feedback speed by 10%.", "Speech"); } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		/// <summary>
		/// Sort indices 11 and 12 for the speed steps and 21 for the pitch step match the values
		/// used by the speed and pitch option commands further down.
		/// </summary>
		public override int SortIndex { get { return 11; } }
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "add.wmf";
			yield return "rabbit.wmf";
		}

		private IncreasePrivateSpeedCommandDefinition() { }
	}

	[Obsolete("Replaced by PrivateSpeedCommandDefinition")]
	public class DecreasePrivateSpeedCommandDefinition : CommandDefinition
	{
		private static DecreasePrivateSpeedCommandDefinition _instance;

		public override bool IsDisplayedInBrowser { get { return false; } }
		public static DecreasePrivateSpeedCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new DecreasePrivateSpeedCommandDefinition();

				return _instance;
			}
		}
		public override string ID { get { return "Speech.AuditorySpeedDown"; } }

		public override string DisplayName { get { return T("Slower", "Speech"); } }
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		/// <summary>
		/// As with the volume steps, the 10% figure appears only in the translated text.
		/// </summary>
		public override string DisplayDescription { get { return T("Decrease the audio feedback speed by 10%.", "Speech"); } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override int SortIndex { get { return 12; } }
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "subtract.wmf";
			yield return "tortoise.wmf";
		}

		private DecreasePrivateSpeedCommandDefinition() { }
	}

	/// <summary>
	/// Obsolete pitch step-up command with the same shape as the speed step commands. It is hidden,
	/// auto-repeats and runs asynchronously.
	/// </summary>
	[Obsolete("Replaced by PrivatePitchCommandDefinition")]
	public class IncreasePrivatePitchCommandDefinition : CommandDefinition
	{
		private static IncreasePrivatePitchCommandDefinition _instance;

		public override bool IsDisplayedInBrowser { get { return false; } }
		public static IncreasePrivatePitchCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new IncreasePrivatePitchCommandDefinition();

				return _instance;
			}
		}
		public override string ID { get { return "Speech.AuditoryPitchUp"; } }

		public override string DisplayName { get { return T("Higher", "Speech"); } }
		public override string DisplayShortDescription { get { return DisplayDescription; } }
		public override string DisplayDescription { get { return T("Increase the audio feedback pitch by 10%.", "Speech"); } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override int SortIndex { get { return 21; } }
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "add.wmf";
			yield return "bird.wmf";
		}

		private IncreasePrivatePitchCommandDefinition() { }
	}
	#endregion

	#region private options
	/// <summary>
	/// Volume command built on SetValueOptionCommandDefinition. Its ID, "Speech.AuditoryVolume",
	/// differs from "Speech.AuditorySetVolume", and PrivateVolumeLiveCellInfo.Commands returns this
	/// instance.
	/// </summary>
	public class SpeechPrivateVolumeCommandDefinition : SetValueOptionCommandDefinition
	{
		private static SpeechPrivateVolumeCommandDefinition _instance;

		public static SpeechPrivateVolumeCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new SpeechPrivateVolumeCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Speech.AuditoryVolume"; } }
		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override int SortIndex { get { return 2; } }

		public override string DisplayName { get { return T("Set volume", "Speech"); } }
		public override string DisplayShortDescription { get { return T("Set the audio feedback volume.", "Speech"); } }
		/// <summary>
		/// Appends the result of the base's GetOptionDisplayDescription directly after the
		/// translated sentence. Both parts are computed again on each read.
		/// </summary>
		public override string DisplayDescription { get { return T("Set the audio feedback volume in one of several ways.", "Speech") + GetOptionDisplayDescription(); } }
		public override string DisplayIndicatorDescription { get { return T("Change colour when using the selected volume.", "Speech"); } }
		/// <summary>
		/// Returns SynchronousSingleActivationNonBlocking for any parameters, whereas the speed and
		/// pitch option commands return Asynchronous.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.SynchronousSingleActivationNonBlocking; }

		/// <summary>
		/// Sealed override that yields five headphone symbol names. The language argument is
		/// ignored.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "headphones_3.wmf";
			yield return "headphones_2.wmf";
			yield return "headphones_1.wmf";
			yield return "headphones_plus.wmf";
			yield return "headphones_minus.wmf";
		}

		private SpeechPrivateVolumeCommandDefinition() { }
	}

	/// <summary>
	/// Speed command built on the option base. It is allowed to auto-repeat and runs asynchronously
	/// for any parameters.
	/// </summary>
	public class SpeechPrivateSpeedCommandDefinition : SetValueOptionCommandDefinition
	{
		private static SpeechPrivateSpeedCommandDefinition _instance;

		public static SpeechPrivateSpeedCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new SpeechPrivateSpeedCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Speech.AuditorySpeed"; } }

		public override string DisplayName { get { return T("Set speed", "Speech"); } }
		public override string DisplayShortDescription { get { return T("Set the audio feedback speed.", "Speech"); } }
		/// <summary>
		/// The description is the translated sentence followed immediately by the base's option
		/// text, as in the volume command.
		/// </summary>
		public override string DisplayDescription { get { return T("Set the audio feedback speed in one of several ways.", "Speech") + GetOptionDisplayDescription(); } }
		public override string DisplayIndicatorDescription { get { return T("Change colour when using the selected speed.", "Speech"); } }

		public override int SortIndex { get { return 11; } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }
		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		/// <summary>
		/// This override is not sealed. The private constructor still prevents other classes from
		/// deriving from this type, except types nested inside it.
		/// </summary>
		protected override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "meter_1.wmf";
			yield return "add.wmf";
			yield return "subtract.wmf";
		}

		private SpeechPrivateSpeedCommandDefinition() { }
	}

	/// <summary>
	/// Pitch command that mirrors the speed command: the same symbol list, auto-repeat and
	/// asynchronous execution, with sort index 21.
	/// </summary>
	public class SpeechPrivatePitchCommandDefinition : SetValueOptionCommandDefinition
	{
		private static SpeechPrivatePitchCommandDefinition _instance;

		public static SpeechPrivatePitchCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new SpeechPrivatePitchCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Speech.AuditoryPitch"; } }

		public override string DisplayName { get { return T("Set pitch", "Speech"); } }
		public override string DisplayShortDescription { get { return T("Set the audio feedback pitch.", "Speech"); } }
		public override string DisplayDescription { get { return T("Set the audio feedback pitch in one of several ways.", "Speech") + GetOptionDisplayDescription(); } }
		public override string DisplayIndicatorDescription { get { return T("Change colour when using the selected pitch.", "Speech"); } }

		public override int SortIndex { get { return 21; } }
		public override bool IsValidAutoRepeatCommand { get { return true; } }
		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }
		protected override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "meter_1.wmf";
			yield return "add.wmf";
			yield return "subtract.wmf";
		}

		private SpeechPrivatePitchCommandDefinition() { }
	}
	#endregion
}
