/*
 * Describes the on/off command for private mode. It builds on ToggleCommandDefinition and adds its
 * own ID, category, texts for both states and three symbol names. Instance hands out one shared
 * definition, created on first read.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Settings;

public class DataRecordingCommandDefinition : ToggleCommandDefinition
{
    private static DataRecordingCommandDefinition _instance;

    public static DataRecordingCommandDefinition Instance => _instance ?? (_instance = new DataRecordingCommandDefinition());

    private DataRecordingCommandDefinition() {}

    public override string ID => "Settings.DataLoggingToggle";

    public override string DisplayName => StringTranslator.T("Private mode", "Settings");

    public override string DisplayShortDescription => StringTranslator.T("Turn private mode on or off.", "Settings");

    /// <summary>
    /// Translates the sentence first and then puts PlatformUtility.AppName into {0}, so a
    /// translation must keep the {0} placeholder or the app name drops out.
    /// </summary>
    public override string DisplayDescription => string.Format(StringTranslator.T("Private mode prevents {0} from recording information about your activity, including prediction, chat history and web browser history.", "Settings"), PlatformUtility.AppName);

    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when in private mode.", "Settings");

    public override string OnOptionText => StringTranslator.T("Private mode on", "Settings");

    public override string OffOptionText => StringTranslator.T("Private mode off", "Settings");

    public override CommandCategory Category => CommandCategories.Chat;

    public override int SortIndex => 12;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    /// <summary>
    /// Yields the same three symbol names in a fixed order, whatever the language argument is.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "lock.wmf";
        yield return "cctv.wmf";
        yield return "cctv_off.wmf";
    }
}
