/*
 * Declares the set-brightness command as a lazily created single instance built on
 * SetValueOptionCommandDefinition. It supplies translated texts, the device category, sort index
 * 11 and three symbols. Its full description is a fixed lead-in followed by the option text the
 * base class provides.
 */
namespace SyreVan.Grids.Storage.PlugIns.Settings;

using System.Collections.Generic;
using Grid3.Common;
using Translation;

public class ScreenBrightnessCommandDefinition : SetValueOptionCommandDefinition
{
    #region Instance

    private static ScreenBrightnessCommandDefinition _instance;
    public static ScreenBrightnessCommandDefinition Instance => _instance ?? (_instance = new ScreenBrightnessCommandDefinition());

    private ScreenBrightnessCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Settings.SetScreenBrightness";
    public override string DisplayName => StringTranslator.T("Set brightness", "Settings");
    public override string DisplayShortDescription => StringTranslator.T("Set the screen brightness.", "Settings");
    /// <summary>
    /// Recomputed on every read, so the appended text always reflects what
    /// GetOptionDisplayDescription returns at that moment.
    /// </summary>
    public override string DisplayDescription => StringTranslator.T("Set the screen brightness in one of several ways:", "Settings") + GetOptionDisplayDescription();
    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when using the selected brightness.", "Speech");
    public override CommandCategory Category => CommandCategories.Grid3Device;
    /// <summary>
    /// Blocking, unlike the non-blocking prediction commands; the parameters are not consulted.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationBlocking;
    public override int SortIndex => 11;

    #endregion

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "brightness.wmf";
        yield return "add.wmf";
        yield return "subtract.wmf";
    }

    #endregion
}
