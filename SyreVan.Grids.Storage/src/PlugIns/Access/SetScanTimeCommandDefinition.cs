/*
 * Defines switch scan speed commands. SetScanTimeCommandDefinition is the current command: it
 * plugs the ScanSpeed temporary setting into the shared access settings base, which supplies set,
 * increase and decrease options, asynchronous execution and auto-repeat. The two obsolete classes
 * are separate increase and decrease commands that take no parameters. They are hidden from the
 * browser and keep their own IDs, labels and symbols.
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



public class SetScanTimeCommandDefinition : SetAccessSettingsCommandDefinitionBase

{
	/// <summary>
	/// Filled on the first read of Instance and returned on every later read.
	/// </summary>
	static SetScanTimeCommandDefinition _instance;



    public static SetScanTimeCommandDefinition Instance => _instance ?? (_instance = new SetScanTimeCommandDefinition());



    public override string ID => "Settings.Scanspeed";



    public override string DisplayName => StringTranslator.T

        (

	        "Set scan speed",

	        "Settings"

        );



    public override string DisplayDescription => StringTranslator.T

        (

	        "Set the scan speed for switch scanning.",

	        "Settings"

        );



    public override string DisplayShortDescription => StringTranslator.T

        (

	        "Set scan speed.",

	        "Settings"

        );



    /// <summary>
    /// Tells the base class which temporary setting this command changes.
    /// </summary>
    public override TemporarySetting TemporarySettingType => TemporarySetting.ScanSpeed;



    public override CommandCategory Category => CommandCategories.AccessSwitches;



    /// <summary>
    /// Yields the switch symbol first, followed by the add and subtract symbols for the step
    /// options.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)

    {

	    yield return "switch.wmf";

	    yield return "add.wmf";

	    yield return "subtract.wmf";

    }



    private SetScanTimeCommandDefinition()

    {

    }

}





/// <summary>
/// Marked obsolete in favour of the single set command, but still defined with its own ID.
/// </summary>
[Obsolete("Replaced by SetScanTimeCommandDefinition")]

public class IncreaseScanTimeCommandDefinition : CommandDefinition

{
	static IncreaseScanTimeCommandDefinition _instance;



	/// <summary>
	/// Hidden from the browser so new cells are not given this command.
	/// </summary>
	public override bool IsDisplayedInBrowser => false;



	public static IncreaseScanTimeCommandDefinition Instance

		=> _instance ?? (_instance = new IncreaseScanTimeCommandDefinition());



	/// <summary>
	/// Increasing the scan time slows scanning down, which is why this class has the "Slower" ID
	/// and the "Scan speed -" label.
	/// </summary>
	public override string ID => "Settings.ScanspeedSlower";



	public override string DisplayName => StringTranslator.T

		(

			"Scan speed -",

			"Settings"

		);



	public override string DisplayDescription => StringTranslator.T

		(

			"Reduce the scan speed for switch scanning.",

			"Settings"

		);



	public override string DisplayShortDescription => StringTranslator.T

		(

			"Reduce scan speed.",

			"Settings"

		);



	/// <summary>
	/// Auto-repeat is allowed, so a held cell keeps stepping.
	/// </summary>
	public override bool IsValidAutoRepeatCommand => true;



	public override CommandCategory Category => CommandCategories.AccessSwitches;



	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)

		=> CommandExecutionType.Asynchronous;



	protected sealed override IEnumerable<string> GetSymbolReferences(string language)

	{

		// Yields the subtract symbol before the time-minus symbol.
		yield return "subtract.wmf";

		yield return "time_minus.wmf";

	}



	private IncreaseScanTimeCommandDefinition()

	{

	}

}





/// <summary>
/// Obsolete counterpart that shortens the scan time, which makes scanning faster.
/// </summary>
[Obsolete("Replaced by SetScanTimeCommandDefinition")]

public class DecreaseScanTimeCommandDefinition : CommandDefinition

{
	static DecreaseScanTimeCommandDefinition _instance;



	public override bool IsDisplayedInBrowser => false;



	public static DecreaseScanTimeCommandDefinition Instance

		=> _instance ?? (_instance = new DecreaseScanTimeCommandDefinition());



	/// <summary>
	/// Paired with "Scan speed +": a shorter scan time means faster scanning.
	/// </summary>
	public override string ID => "Settings.ScanspeedFaster";



	public override string DisplayName => StringTranslator.T

		(

			"Scan speed +",

			"Settings"

		);



	public override string DisplayDescription => StringTranslator.T

		(

			"Increase the scan time for switch scanning.",

			"Settings"

		);



	public override string DisplayShortDescription => StringTranslator.T

		(

			"Increase scan speed.",

			"Settings"

		);



	public override bool IsValidAutoRepeatCommand => true;



	public override CommandCategory Category => CommandCategories.AccessSwitches;



	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)

		=> CommandExecutionType.Asynchronous;



	protected sealed override IEnumerable<string> GetSymbolReferences(string language)

	{

		// Yields the add symbol before the time-plus symbol.
		yield return "add.wmf";

		yield return "time_plus.wmf";

	}



	private DecreaseScanTimeCommandDefinition()

	{

	}

}
