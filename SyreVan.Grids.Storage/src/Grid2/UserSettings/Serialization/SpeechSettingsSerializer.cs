/*
 * Maps speech settings to child elements of the speech element. The main voice settings are nested
 * through a VoiceSettingsSerializer, which reads from this element and whose built element is
 * placed into it on write. The remaining values are three speaking flags, a sound-on-selection
 * flag and one enum for the auditory feedback while highlighting.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class SpeechSettingsSerializer : StorageSerializerBase<SpeechSettings>
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string SpeakLetters = "speakletters";
			public const string SpeakWords = "speakwords";
			public const string SpeakSentences = "speaksentences";
			/// <summary>
			/// audscantype holds HighlightAuditoryFeedbackType and audscanselect holds
			/// PlaySoundWhenCellSelected.
			/// </summary>
			public const string AudScanType = "audscantype";
			public const string AudScanSelect = "audscanselect";
			#endregion
		}
		#endregion
		#region Properties
		public override string ElementName => "speech";
		#endregion
		#region Methods
		protected override SpeechSettings DeserializeInternal(XElement element)
		{
			// SpeakLetters and PlaySoundWhenCellSelected are read with no default argument, so the
			// helper's own fallback applies. SpeakWords and SpeakSentences default to true, and
			// the feedback type defaults to DoNotPlaySound.
			return new SpeechSettings()
			{
				SpeakLetters = element.GetElementBoolValue(XmlConstants.SpeakLetters),
				SpeakWords = element.GetElementBoolValue(XmlConstants.SpeakWords, true),
				SpeakSentences = element.GetElementBoolValue(XmlConstants.SpeakSentences, true),
				MainSpeech = new VoiceSettingsSerializer().Deserialize(element),
				HighlightAuditoryFeedbackType = element.GetElementEnumValue(XmlConstants.AudScanType, HighlightAuditoryFeedbackType.DoNotPlaySound),
				PlaySoundWhenCellSelected = element.GetElementBoolValue(XmlConstants.AudScanSelect),
			};
		}

		protected override void SerializeInternal(SpeechSettings value, XElement element)
		{
			element.ReplaceElementValue(XmlConstants.SpeakLetters, value.SpeakLetters);
			element.ReplaceElementValue(XmlConstants.SpeakWords, value.SpeakWords);
			element.ReplaceElementValue(XmlConstants.SpeakSentences, value.SpeakSentences);
			element.ReplaceElement(new VoiceSettingsSerializer().Serialize(value.MainSpeech));
			element.ReplaceElementValue(XmlConstants.AudScanType, value.HighlightAuditoryFeedbackType);
			element.ReplaceElementValue(XmlConstants.AudScanSelect, value.PlaySoundWhenCellSelected);
		}
		#endregion
	}
}
