/*
 * Defines the hidden "quieter" call-volume command, which runs asynchronously, may auto-repeat and
 * sits in the phone category even though it derives straight from CommandDefinition.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DecreasePhoneVolumeCommandDefinition : CommandDefinition
{
    private static DecreasePhoneVolumeCommandDefinition _instance;
    /// <summary>
    /// Keeps this command out of the command browser.
    /// </summary>
    public override bool IsDisplayedInBrowser => false;
    public static DecreasePhoneVolumeCommandDefinition Instance => _instance ?? (_instance = new DecreasePhoneVolumeCommandDefinition());

    public override string ID => "Phone.VolumeDown";
    public override string DisplayName => StringTranslator.T("Quieter", "Phone");
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Reduce the phone call volume by 20%.", "Phone");
    /// <summary>
    /// Allowing auto-repeat lets a held press repeat the volume step.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;
    /// <summary>
    /// Set here because this class does not derive from PhoneCommandDefinitionsBase.
    /// </summary>
    public override CommandCategory Category => CommandCategories.Phone;
    public override int SortIndex => 8;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        // The same answer is returned for every parameter set.
        return CommandExecutionType.Asynchronous;
    }

    private DecreasePhoneVolumeCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "speaker_minus.wmf";
        }
    }
