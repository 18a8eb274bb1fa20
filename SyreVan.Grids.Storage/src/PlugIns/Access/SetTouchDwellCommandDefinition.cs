/*
 * Defines touch hold time commands. SetTouchDwellCommandDefinition is the current command: it
 * links the TouchDwell temporary setting to the shared access settings base, which supplies set,
 * increase and decrease options, asynchronous execution and auto-repeat. The two obsolete classes
 * are separate commands for a longer or shorter hold. They take no parameters and are hidden from
 * the browser, but they keep their own IDs, labels and symbols.
 */
using System;

using System.Collections.Generic;




using SyreVan.Grids.Storage.Grid3;

using SyreVan.Grids.Storage.Grid3.Common;

using SyreVan.Grids.Storage.Grid3.UserSettings;

using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

using SyreVan.Translation;

using SyreVan.Symbols;

using SyreVan.Grids.Storage.Grid3.ComputerSettings;



namespace SyreVan.Grids.Storage.PlugIns.Access;



public class SetTouchDwellCommandDefinition : SetAccessSettingsCommandDefinitionBase

{
	/// <summary>
	/// Filled on the first read of Instance and reused afterwards.
	/// </summary>
	static SetTouchDwellCommandDefinition _instance;



    public static SetTouchDwellCommandDefinition Instance => _instance ?? (_instance = new SetTouchDwellCommandDefinition());



    public override string ID => "Settings.TouchDwell";



    public override string DisplayName => StringTranslator.T

        (

	        "Set hold time",

	        "Settings"

        );



    public override string DisplayShortDescription => DisplayDescription;



    public override string DisplayDescription => StringTranslator.T

        (

	        "Set the hold time for touch input.",

	        "Settings"

        );



    /// <summary>
    /// Tells the base class that the touch dwell setting is the one being changed.
    /// </summary>
    public override TemporarySetting TemporarySettingType => TemporarySetting.TouchDwell;



    public override CommandCategory Category => CommandCategories.AccessTouch;



    /// <summary>
    /// Yields the touch symbol first, followed by add and subtract for the step options.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)

    {

	    yield return "touch.wmf";

	    yield return "add.wmf";

	    yield return "subtract.wmf";

    }



    private SetTouchDwellCommandDefinition()

    {

    }

}





/// <summary>
/// Obsolete command that makes the hold time longer, replaced by the single set command.
/// </summary>
[Obsolete("Replaced by SetTouchDwellCommandDefinition")]

public class IncreaseTouchDwellCommandDefinition : CommandDefinition

{
	static IncreaseTouchDwellCommandDefinition _instance;



    /// <summary>
    /// Hidden from the browser so new cells are not given it.
    /// </summary>
    public override bool IsDisplayedInBrowser => false;



	public static IncreaseTouchDwellCommandDefinition Instance

		=> _instance ?? (_instance = new IncreaseTouchDwellCommandDefinition());



	/// <summary>
	/// "Longer" matches the "Hold time +" label and the dwell-plus symbol.
	/// </summary>
	public override string ID => "Settings.TouchDwellLonger";



	public override string DisplayName => StringTranslator.T

	    (

			"Hold time +",

			"Settings"

		);



	public override string DisplayShortDescription => DisplayDescription;



	public override string DisplayDescription => StringTranslator.T

	    (

			"Increase the hold time for touch input.",

			"Settings"

		);



	/// <summary>
	/// Auto-repeat is allowed, so a held cell keeps lengthening the hold time.
	/// </summary>
	public override bool IsValidAutoRepeatCommand => true;



	public override CommandCategory Category => CommandCategories.AccessTouch;



	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)

		=> CommandExecutionType.Asynchronous;



	protected sealed override IEnumerable<string> GetSymbolReferences(string language)

	{

		// Yields the add symbol before the dwell-plus symbol.
		yield return "add.wmf";

		yield return "dwell_plus.wmf";

	}



	private IncreaseTouchDwellCommandDefinition()

	{

	}

}





/// <summary>
/// Obsolete command that makes the hold time shorter, replaced by the single set command.
/// </summary>
[Obsolete("Replaced by SetTouchDwellCommandDefinition")]

public class DecreaseTouchDwellCommandDefinition : CommandDefinition

{
	static DecreaseTouchDwellCommandDefinition _instance;



    public override bool IsDisplayedInBrowser => false;



	public static DecreaseTouchDwellCommandDefinition Instance

		=> _instance ?? (_instance = new DecreaseTouchDwellCommandDefinition());



	/// <summary>
	/// "Shorter" matches the "Hold time -" label and the dwell-minus symbol.
	/// </summary>
	public override string ID => "Settings.TouchDwellShorter";



	public override string DisplayName => StringTranslator.T

		(

			"Hold time -",

			"Settings"

		);



	public override string DisplayShortDescription => DisplayDescription;



	public override string DisplayDescription => StringTranslator.T

		(

			"Reduce the hold time for touch input.",

			"Settings"

		);



	/// <summary>
	/// Auto-repeat is allowed, so a held cell keeps shortening the hold time.
	/// </summary>
	public override bool IsValidAutoRepeatCommand => true;



	public override CommandCategory Category => CommandCategories.AccessTouch;



	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)

		=> CommandExecutionType.Asynchronous;



	protected sealed override IEnumerable<string> GetSymbolReferences(string language)

	{

		// Yields the subtract symbol before the dwell-minus symbol.
		yield return "subtract.wmf";

		yield return "dwell_minus.wmf";

	}



	private DecreaseTouchDwellCommandDefinition()

	{

	}

}
