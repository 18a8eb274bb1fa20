/*
 * Defines the "call now" command, which carries one string parameter holding the number; the
 * static helpers read and write that parameter in a ParameterDictionary under the same key the
 * definition declares.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class CallNowCommandDefinition : PhoneCommandDefinitionsBase
{
    private static CallNowCommandDefinition _instance;
    public static CallNowCommandDefinition Instance => _instance ?? (_instance = new CallNowCommandDefinition());

    /// <summary>
    /// Shared by the parameter definition and both helpers, so changing it here keeps all three in
    /// step.
    /// </summary>
    private const string NumberParameterKey = "number";
    public override string ID => "Phone.CallNow";
    public override string DisplayName => StringTranslator.T("Call now", "Phone");
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Call a phone number now.", "Phone");
    public override int SortIndex => 4;

    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
                // Declares the number parameter with an empty string default, so a fresh command
                // holds "" until a number is set.
                yield return new StringParameterDefinition(NumberParameterKey, string.Empty);
            }
        }

    public static string GetNumber(ParameterDictionary parameters)
    {
        // The cast throws if the stored value is not a string.
        return (string)parameters[NumberParameterKey].Value;
    }
    public static void SetNumber(ParameterDictionary parameters, string value)
    {
        parameters[NumberParameterKey].Value = value;
    }
    private CallNowCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "phone-contact.wmf";
        }
    }
