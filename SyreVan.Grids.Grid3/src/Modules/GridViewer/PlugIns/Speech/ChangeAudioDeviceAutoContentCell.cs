/*
 * Turns the speech service's audio devices into auto-content cells, each of which issues a command
 * carrying that device's id. The command definition is a lazily created singleton with one string
 * parameter, keyed "audio device", that holds the id; CreateCommand builds a Command and fills
 * that parameter through SetAudioDevice. The source listens to the speech service's DevicesChanged
 * event, and on each change rebuilds its item list, passes the devices to the plug-in's indicator
 * status and raises an auto-content change. It also runs that handler once in its constructor, so
 * items exist before any event fires.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Speech.AutoContentCells;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
  public class ChangeAudioDeviceAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
  {    
    /// <summary>
    /// The parameter definition and both accessors use this key; the indexer lookups depend on them
    /// matching.
    /// </summary>
    private const string AudioDeviceParameterKey = "audio device";

    private static ChangeAudioDeviceAutoContentCommandDefinition _instance;
    public static ChangeAudioDeviceAutoContentCommandDefinition Instance
    {
      get
      {
        return _instance ?? (_instance = new ChangeAudioDeviceAutoContentCommandDefinition());
      }
    }

    public override string ID 
    {
      get { return "internal.changeaudiodeviceautocontentcell"; }
    }
    
    protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
      get
      {
        // The parameter starts as an empty string until SetAudioDevice fills it.
        yield return new StringParameterDefinition(AudioDeviceParameterKey, string.Empty);
      }
    }

    private ChangeAudioDeviceAutoContentCommandDefinition()
    {
    }

    public static string GetAudioDevice(ParameterDictionary parameters)
    {
      // The cast relies on the value being a string, as declared by the string parameter
      // definition.
      return (string)parameters[AudioDeviceParameterKey].Value;
    }

    public static void SetAudioDevice(ParameterDictionary parameters, string value)
    {
      parameters[AudioDeviceParameterKey].Value = value;
    }

    public static Command CreateCommand(string audioDevice)
    {
      var command = new Command(Instance);
      // The new command's parameters must already contain the audio device key for this assignment
      // to work.
      SetAudioDevice(command.Parameters, audioDevice);
      return command;
    }
  }

  class ChangeAudioDeviceAutoContentSource : AutoContentSource
  {
    private readonly SpeechPlugin _plugIn;
    private readonly SyreVan.Grids.Grid3.Framework.Speech.ISpeechService _speechService;
    private readonly IKnownHardware _knownHardware;
    private List<ChangeAudioDeviceCellContent> _items;

    public override AutoContentInfoDefinitionBase CellInfo
    {
      get { return ChangeAudioDeviceAutoContentCellInfo.Instance; }
    }

    public ChangeAudioDeviceAutoContentSource(SpeechPlugin plugIn)
    {
      _plugIn = plugIn;
      _items = new List<ChangeAudioDeviceCellContent>();

      // Both services come from the global container; the speech service is checked for null
      // before subscribing.
      _speechService = ServiceContainer.GlobalInstance.GetService<SyreVan.Grids.Grid3.Framework.Speech.ISpeechService>();
      _knownHardware = ServiceContainer.GlobalInstance.GetService<IKnownHardware>();

      if (_speechService != null)
      {
        // The handler is registered together with its removal, so it can be unsubscribed when the
        // source is disposed.
        AddDisposableEventHandler(h => _speechService.DevicesChanged += h, h => _speechService.DevicesChanged -= h, OnDevicesChanged);
      }

      // Fills the item list and indicator status straight away rather than waiting for the first
      // device change.
      OnDevicesChanged(this, System.EventArgs.Empty);
    }

    private void OnDevicesChanged(object sender, System.EventArgs e)
    {
      // Materialised once, so the same device list feeds both the cells and the indicator status.
      var devices = _speechService.Devices.ToList();
      // A new list replaces the old one instead of changing it in place.
      _items = devices.Select(device => new ChangeAudioDeviceCellContent(device)).ToList();

      _plugIn.SetAudioDeviceIndicatorStatus(devices);
      
      RaiseAutoContentChanged(false, true);
    }

    public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
    {
      // This source never supplies a special last-page item.
      optionalLastPageItem = null;
      return _items;
    }

    public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
    {
      // Content of any other type yields no commands.
      if (cellContent is ChangeAudioDeviceCellContent)
      {
        yield return ChangeAudioDeviceAutoContentCommandDefinition.CreateCommand(((ChangeAudioDeviceCellContent) cellContent).AudioDeviceId);
      }
    }

    public static CellContentBase CreateSampleContent(int index)
    {
      // For index 2 the caption is the translation of "Audio device {0}" formatted to "Audio
      // device 2", shown with the speaker picture.
      return new CellContent(string.Format(StringTranslator.T("Audio device {0}", "Auto Content", null, null), index), new LibrarySymbol("[GRID3X]speaker_2.wmf"));
    }
  }

  class ChangeAudioDeviceCellContent : CellContentBase
  {
    public string AudioDeviceId { get; }

    public ChangeAudioDeviceCellContent(string audioDeviceId)
    {
      AudioDeviceId = audioDeviceId;
      Image = new LibrarySymbol("[GRID3X]speaker_2.wmf");
      // The caption is looked up in the known-hardware service as an audio device, with the raw id
      // also passed as the last argument.
      Caption = ServiceContainer.GlobalInstance.GetService<IKnownHardware>().Get(audioDeviceId, KnownHardwareType.AudioDevice, audioDeviceId);
    }
  }
}
