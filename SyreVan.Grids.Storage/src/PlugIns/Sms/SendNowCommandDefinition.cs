/*
 * Describes a command that sends an SMS at once to a number with a message; both are string
 * parameters that default to empty. ParameterDefinitions declares "number" and then "message", and
 * the static get and set pairs read and write those entries in a ParameterDictionary under the
 * same keys. Its category is SmsWorkspace instead of the base Sms, while the non-blocking
 * execution type comes from SmsCommandDefinitionBase.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public class SendNowCommandDefinition : SmsCommandDefinitionBase
{
    private static SendNowCommandDefinition _instance;

    /// <summary>
    /// Uses the same key text as SelectContactCommandDefinition, but the constant is declared
    /// separately here and not shared between the two classes.
    /// </summary>
    private const string NumberParameterKey = "number";

    private const string MessageParameterKey = "message";

    public static SendNowCommandDefinition Instance => _instance ?? (_instance = new SendNowCommandDefinition());

    private SendNowCommandDefinition() {}

    public override string ID => "Sms.SendNow";

    public override string DisplayName => StringTranslator.T("Instant SMS", "Sms");

    public override string DisplayShortDescription => StringTranslator.T("Send an SMS message.", "Sms");

    public override string DisplayDescription => StringTranslator.T("Send an SMS message to a specified number with a specified message.", "Sms");

    public override CommandCategory Category => CommandCategories.SmsWorkspace;

    public override int SortIndex => 3;

    /// <summary>
    /// Both getters cast Value to string, so null passes through and a non-string value throws
    /// InvalidCastException.
    /// </summary>
    public static string GetNumber(ParameterDictionary parameters) => (string)parameters[NumberParameterKey].Value;

    public static void SetNumber(ParameterDictionary parameters, string value) => parameters[NumberParameterKey].Value = value;

    public static string GetMessage(ParameterDictionary parameters) => (string)parameters[MessageParameterKey].Value;

    public static void SetMessage(ParameterDictionary parameters, string value) => parameters[MessageParameterKey].Value = value;

    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new StringParameterDefinition(NumberParameterKey, string.Empty);
            yield return new StringParameterDefinition(MessageParameterKey, string.Empty);
        }
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "phone-contact-message.wmf";
    }
}
