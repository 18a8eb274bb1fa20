/*
 * Defines the "Rest voice" command as a lazily created singleton on top of RestCommandDefinition.
 * It supplies voice-specific texts, the voice access category, one symbol, and an access device
 * list that contains only voice recognition. Resting behaviour comes from the base class.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;

using SyreVan.Grids.Storage.Grid3.ComputerSettings;

using SyreVan.Translation;



namespace SyreVan.Grids.Storage.PlugIns.Access;



public class RestVoiceRecognitionCommandDefinition : RestCommandDefinition

{

    static RestVoiceRecognitionCommandDefinition _instance;

    /// <summary>
    /// Created on first access and kept in _instance, so later reads return that same object.
    /// </summary>
    public static RestVoiceRecognitionCommandDefinition Instance => _instance ?? (_instance = new RestVoiceRecognitionCommandDefinition());



    public override string ID => "Settings.RestVoiceRecognition";



    public override CommandCategory Category => CommandCategories.AccessVoice;



    public override string DisplayName => StringTranslator.T

        (

	        "Rest voice", 

	        "Settings"

        );



    /// <summary>
    /// The short description reuses the full description text.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;



    public override string DisplayDescription => StringTranslator.T

        (

	        "Disable voice activation for all cells but this one.",

	        "Settings"

        );



    public override string DisplayIndicatorDescription => StringTranslator.T

        (

	        "Change colour while resting voice activation.",

	        "Settings"

        );



    /// <summary>
    /// Allocates a new one-element array on each read, naming voice recognition as the only access
    /// device.
    /// </summary>
    public override AccessDeviceType[] AccessDeviceTypes => new[] { AccessDeviceType.VoiceRecognition };



    /// <summary>
    /// Ignores the language argument and yields the same single file name.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)

    {

	    yield return "rest_voice.wmf";

    }



    private RestVoiceRecognitionCommandDefinition()

    {

    }

}
