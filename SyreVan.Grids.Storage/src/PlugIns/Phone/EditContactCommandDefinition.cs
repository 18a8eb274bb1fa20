/*
 * Defines the command that opens a call-log contact in the contacts editor, as one shared instance
 * with its texts, sort index 9 and the "contact.wmf" image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class EditContactCommandDefinition : PhoneCommandDefinitionsBase
{
    private static EditContactCommandDefinition _instance;

    public static EditContactCommandDefinition Instance => _instance ?? (_instance = new EditContactCommandDefinition());

    /// <summary>
    /// Unlike the other phone commands, this ID has no "Phone." prefix, so any lookup must use
    /// "EditContact" exactly.
    /// </summary>
    public override string ID => "EditContact";
    public override string DisplayName => StringTranslator.T("Edit contact", "Phone");
    public override string DisplayShortDescription => StringTranslator.T("Edit the caller's contact information.", "Phone");
    public override string DisplayDescription => StringTranslator.T("Open the contact from your call log in the contacts editor.  If this person is not in your contacts, they will be added.", "Phone");
    public override int SortIndex => 9;

    private EditContactCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "contact.wmf";
        }
    }
