/*
 * Defines the command that opens the eye gaze positioning guide window. It is a lazily created
 * singleton, runs as a synchronous single activation that blocks, and supplies its texts and one
 * symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access;

public class TogglePositioningGuideCommandDefinition : CommandDefinition
{
    private static TogglePositioningGuideCommandDefinition _instance;

    private TogglePositioningGuideCommandDefinition()
    {
    }

    public static TogglePositioningGuideCommandDefinition Instance => _instance ?? (_instance = new TogglePositioningGuideCommandDefinition());

    public override string ID => "Settings.PositioningGuide";
    public override CommandCategory Category => CommandCategories.AccessEyeGaze;

    /// <summary>
    /// Returns the same blocking, single-activation execution type whatever the parameters.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
	    return CommandExecutionType.SynchronousSingleActivationBlocking;
    }

    public override string DisplayName
    {
	    get
	    {
		    return StringTranslator.T
			(
			    "Positioning Guide",
			    "Settings"
			);
	    }
    }

    /// <summary>
    /// The short description reuses the full description text.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;

    public override string DisplayDescription
    {
	    get
	    {
		    return StringTranslator.T
			(
			    "Opens the accessible positioning guide window.",
			    "Settings"
			);
	    }
    }

    /// <summary>
    /// Sealed and ignores the language, yielding one symbol.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
	    yield return "positioning_guide.wmf";
    }
}
