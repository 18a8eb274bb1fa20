/*
 * Defines the phone "dial" command as one shared instance with its ID, translated texts, sort
 * position and symbol image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Phone.WorkspaceCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class CallCommandDefinition : PhoneCommandDefinitionsBase
{
    private static CallCommandDefinition _instance;

    public static CallCommandDefinition Instance => _instance ?? (_instance = new CallCommandDefinition());

    public override string ID => "Phone.Call";
    public override string DisplayName => StringTranslator.T("Dial", "Phone");
    public override string DisplayShortDescription => StringTranslator.T("Start a call", "Phone");
    /// <summary>
    /// The long description inserts DiallerWorkspaceInfo's display name into {0}, read again on
    /// each access, so renaming that workspace also changes this text.
    /// </summary>
    public override string DisplayDescription => string.Format(StringTranslator.T("Call the phone number in the {0}.", "Phone"), DiallerWorkspaceInfo.Instance.DisplayName);
    public override int SortIndex => 2;

    private CallCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "phone_up.wmf";
        }
    }
