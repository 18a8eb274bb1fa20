/*
 * Defines a command that speaks the eye gaze camera's current track status description aloud. It
 * is a singleton built on SpeakNowCommandDefinitionBase, which provides the speaking behaviour.
 * This class adds only the ID, translated texts, the eye gaze category and one symbol.
 */
using System.Collections.Generic;




using SyreVan.Grids.Storage.Grid3;

using SyreVan.Grids.Storage.Grid3.Common;

using SyreVan.Grids.Storage.Grid3.UserSettings;

using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

using SyreVan.Translation;

using SyreVan.Symbols;

using SyreVan.Grids.Storage.Grid3.ComputerSettings;

using SyreVan.Grids.Storage.PlugIns.Speech;



namespace SyreVan.Grids.Storage.PlugIns.Access;



public class SpeakTrackStatusCommandDefinition : SpeakNowCommandDefinitionBase

{
	static SpeakTrackStatusCommandDefinition _instance;



    /// <summary>
    /// Lazily created on first access and cached in _instance.
    /// </summary>
    public static SpeakTrackStatusCommandDefinition Instance => _instance ?? (_instance = new SpeakTrackStatusCommandDefinition());



    public override string ID => "Settings.SpeakTrackStatus";



    public override string DisplayName => StringTranslator.T

        (

	        "Speak track status description",

	        "Settings"

        );



    public override string DisplayShortDescription => StringTranslator.T

        (

	        "Speaks the current track status description aloud.",

	        "Settings"

        );



    /// <summary>
    /// The full description adds a note that the cell is hidden when the camera does not support
    /// the feature; the short description leaves it out.
    /// </summary>
    public override string DisplayDescription => StringTranslator.T

        (

	        "Speaks the current track status description aloud.\n\nIf feature is unavailable for the selected camera, cell is hidden.",

	        "Settings"

        );



    public override CommandCategory Category => CommandCategories.AccessEyeGaze;



    /// <summary>
    /// Sealed and ignores the language, yielding one eye gaze symbol.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)

    {

	    yield return "eg_speak_track_status.wmf";

    }



    private SpeakTrackStatusCommandDefinition()

    {

    }

}
