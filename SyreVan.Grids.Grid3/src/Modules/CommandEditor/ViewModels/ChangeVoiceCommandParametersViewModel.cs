/*
 * Edits the voice parameter of a change-voice command, either for speech or for audio
 * highlighting, as chosen by the constructor flag. Voice ids are read from and written to the
 * command model's parameters. The combo box is built from the speech service's usable voices, and
 * the summary turns the stored id back into a voice name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class ChangeVoiceCommandParametersViewModel : GenericIndicatorCommandParametersViewModel
	{
		#region Fields

		private readonly bool _privateVoice;
		private readonly ISpeechService _speechService;

		#endregion

		#region Properties

		public string Voice
		{
			get => ChangeVoiceCommandDefinitionBase.GetVoice(Command.Model.Parameters);
			set
			{
				ChangeVoiceCommandDefinitionBase.SetVoice(Command.Model.Parameters, value);
				NotifyOfPropertyChange(nameof(Voice));
			}
		}

		[DependsOn(nameof(Voice))]
		public override string Summary
		{
			get
			{
				// The stored id is only looked up among usable voices, so an id whose voice is not
				// installed shows as not specified.
				var voice = String.IsNullOrEmpty(Voice) ? null : GetVoices().FirstOrDefault(x => x.Id == Voice);
				var voiceName = voice == null ? StringTranslator.T("(not specified)", "Grid Editor") : voice.Name;
				var privateVoiceString = _privateVoice ? StringTranslator.T("audio highlighting", "Grid Editor") : StringTranslator.T("speech", "Grid Editor");
				return String.Format(StringTranslator.T("Change {0} voice to {1}", "Grid Editor"), privateVoiceString, voiceName);
			}
		}

		#endregion

		#region Constructors

		public ChangeVoiceCommandParametersViewModel(CommandViewModel command, bool privateVoice)
			: base(command)
		{
			_privateVoice = privateVoice;
			_speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();

			// The combo box gets a translated label only on Windows, and it uses sort order -1
			// rather than the default 0.
			AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Voice, new(GetVoices().Select(x => new ComboBoxStringItemViewModel(x.Id, x.Name)))),
				PlatformUtility.PlatformType == PlatformType.Windows ? StringTranslator.T("Voice", "Grid Editor") : String.Empty, -1);
		}

		#endregion

		/// <summary>
		/// A voice is usable when it needs no provider download, or when its download status is
		/// Installed.
		/// </summary>
		private IEnumerable<SpeechVoiceInfo> GetVoices() =>
			_speechService.Voices.Where(x => !x.UseSpeechProviderDownload || (x.UseSpeechProviderDownload && x.Status == DownloadStatus.Installed));
	}
}
