/*
 * Defines the hidden, asynchronous, auto-repeating "louder" call-volume command, the counterpart
 * of Phone.VolumeDown, with sort index 7 against that command's 8.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

/// <summary>
/// Marks this type as obsolete and points callers to PhoneVolumeCommandDefinition.
/// </summary>
[Obsolete("Replaced by PhoneVolumeCommandDefinition")]
public class IncreasePhoneVolumeCommandDefinition : CommandDefinition
{
    private static IncreasePhoneVolumeCommandDefinition _instance;
    /// <summary>
    /// Keeps this command out of the command browser.
    /// </summary>
    public override bool IsDisplayedInBrowser => false;
    public static IncreasePhoneVolumeCommandDefinition Instance => _instance ?? (_instance = new IncreasePhoneVolumeCommandDefinition());

    public override string ID => "Phone.VolumeUp";
    public override string DisplayName => StringTranslator.T("Louder", "Phone");
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Increase the phone call volume by 20%.", "Phone");
    /// <summary>
    /// Allowing auto-repeat lets a held press repeat the volume step.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;
    /// <summary>
    /// Set here because this class derives from CommandDefinition rather than the phone base class.
    /// </summary>
    public override CommandCategory Category => CommandCategories.Phone;
    public override int SortIndex => 7;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.Asynchronous;
    }

    private IncreasePhoneVolumeCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "speaker_plus.wmf";
        }
    }
