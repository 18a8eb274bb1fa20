/*
 * Declares the verb-conjugation suggestion command as a lazily created single instance built on
 * VerbDataCommandDefinitionBase. It sits in the verbs category at sort index 2, supplies two
 * symbols, and sets its default verb part to the AllVerbParts constant.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grammar;
using Grid3.Common;
using Text.TextProcessing.Grammar;
using Translation;

public class PredictConjugationsCommandDefinition : VerbDataCommandDefinitionBase
{
    #region Instance

    private static PredictConjugationsCommandDefinition _instance;
    public static PredictConjugationsCommandDefinition Instance => _instance ?? (_instance = new PredictConjugationsCommandDefinition());

    private PredictConjugationsCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Prediction.PredictConjugations";
    public override string DisplayName => StringTranslator.T("Suggest verbs", "Prediction");
    public override string DisplayDescription => StringTranslator.T("Show verb conjugations in prediction auto content cells.\n\nSelect the auto content cell to replace the current word with the conjugation.", "Prediction");
    public override string DisplayShortDescription => StringTranslator.T("Suggest the different forms of a verb.", "Prediction");
    public override CommandCategory Category => CommandCategories.Verbs;
    public override int SortIndex => 2;

    #endregion

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "verb.wmf";
        yield return "verb_prediction.wmf";
    }
    #endregion

    /// <summary>
    /// Set once from the constant, so every read returns the same value.
    /// </summary>
    protected override VerbPart DefaultVerbPart { get; } = AllVerbParts;

    /// <summary>
    /// Only the top bit of the 32 is set; unchecked lets the constant convert even when VerbPart is
    /// backed by a signed 32-bit integer, where that bit is the sign bit and the value would
    /// otherwise be out of range.
    /// </summary>
    public const VerbPart AllVerbParts = unchecked((VerbPart)0b_10000000_00000000_00000000_00000000);

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;
}
