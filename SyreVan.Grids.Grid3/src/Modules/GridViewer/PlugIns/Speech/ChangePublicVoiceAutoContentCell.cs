/*
 * Lists available speech voices as auto-content cells, each issuing a command that carries the
 * voice id. The command definition follows the same lazy-singleton pattern with one string
 * parameter keyed "voice" and overrides the sort index with 1. The source builds its cell list on
 * the first GetItems call and returns that cached list on every later call. Voices are grouped by
 * language so that languages offering more voices come first, with each group sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Speech.AutoContentCells;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
  public class ChangePublicVoiceAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
  {    
    private const string VoiceParameterKey = "voice";
    private static ChangePublicVoiceAutoContentCommandDefinition _instance;
    public static ChangePublicVoiceAutoContentCommandDefinition Instance
    {
      get
      {
        // Created on first access and reused for every command after that.
        return _instance ?? (_instance = new ChangePublicVoiceAutoContentCommandDefinition());
      }
    }

    protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
      get
      {
        yield return new StringParameterDefinition(VoiceParameterKey, string.Empty);
      }
    }

    public static string GetVoice(ParameterDictionary parameters)
    {
      // Returns whatever string SetVoice stored, or the empty default.
      return (string)parameters[VoiceParameterKey].Value;
    }

    public static void SetVoice(ParameterDictionary parameters, string value)
    {
      parameters[VoiceParameterKey].Value = value;
    }

    public static Command CreateCommand(string voice)
    {
      var command = new Command(Instance);
      // Writes the voice id into the command's "voice" parameter.
      SetVoice(command.Parameters, voice);
      return command;
    }

    public override int SortIndex
    {
      get
      {
        return 1;
      }
    }

    private ChangePublicVoiceAutoContentCommandDefinition()
    {
    }

    public override string ID 
    {
      get { return "internal.changevoiceautocontentcell"; }
    }
  }

  class ChangePublicVoiceAutoContentSource : AutoContentSource
  {
    private readonly SyreVan.Grids.Grid3.Framework.Speech.ISpeechService _speechService;

    private List<ChangePublicVoiceCellContent> _items;

    public ChangePublicVoiceAutoContentSource()
    {
      // Resolved once here; GetItems uses it without a null check.
      _speechService = ServiceContainer.GlobalInstance.GetService<SyreVan.Grids.Grid3.Framework.Speech.ISpeechService>();
    }

    public override AutoContentInfoDefinitionBase CellInfo
    {
      get { return ChangePublicVoiceAutoContentCellInfo.Instance; }
    }

    public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
    {
      if (_items == null)
      {
        // Keeps voices that have a language and either need no provider download or are already
        // installed.
        var regions = _speechService.Voices.Where(c => !string.IsNullOrEmpty(c.Language) && (!c.UseSpeechProviderDownload || (c.UseSpeechProviderDownload && c.Status == DownloadStatus.Installed)))
          .GroupBy(c => c.Language.ToLowerInvariant())
          .OrderByDescending(c => c.Count())
          .SelectMany(group => group.OrderBy(v => v.Name));

        // ToList runs the query once; later calls return this cached list even if the available
        // voices change.
        _items = regions.Select(r => new ChangePublicVoiceCellContent(r)).ToList();
      }

      optionalLastPageItem = null;
      return _items;
    }

    public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
    {
      if (cellContent is ChangePublicVoiceCellContent)
      {
        // The command carries the id of the voice held by the clicked cell.
        yield return ChangePublicVoiceAutoContentCommandDefinition.CreateCommand(((ChangePublicVoiceCellContent) cellContent).VoiceId);
      }
    }

    public static CellContentBase CreateSampleContent(int index)
    {
      // Sample cells show the translated "Voice {0}" caption with the index, for example "Voice
      // 3".
      return new CellContent(string.Format(StringTranslator.T("Voice {0}", "Auto Content", null, null), index), new LibrarySymbol("[GRID3X]contact_6.wmf"));
    }
  }

  class ChangePublicVoiceCellContent : CellContentBase
  {
    public string VoiceId { get; set; }

    public ChangePublicVoiceCellContent(SpeechVoiceInfo voiceInfo)
    {
      Caption = voiceInfo.Name;
      // The picture is chosen from the voice details by VoiceSymbolChooser.
      Image = new LibrarySymbol(VoiceSymbolChooser.GetPictureReference(voiceInfo));
      VoiceId = voiceInfo.Id;
    }
  }
}
