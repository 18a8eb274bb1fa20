/*
 * Describes two eye gaze live cells for the grid editor: a distance indicator and a numeric camera
 * distance readout. Each is a singleton reached through Instance, with a fixed subtype key, a
 * library symbol and translated texts. The distance cell adds one enum cell parameter for its
 * display unit. The static GetUnit and SetUnit helpers read and write that parameter under the
 * same key that AdditionalParameterDefinitions declares.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

/// <summary>
/// Adds no cell parameters of its own; it only supplies metadata and a refresh interval on top of
/// the shared eye gaze base.
/// </summary>
public class EyeGazeDistanceIndicatorLiveCellInfo : EyeGazeLiveCellInfoDefinitionBase
{
    /// <summary>
    /// Private so that Instance is the only object of this type.
    /// </summary>
    private EyeGazeDistanceIndicatorLiveCellInfo()
    {
    }

    public override bool SymbolizeCommandPreview => true;

    /// <summary>
    /// A new LibrarySymbol is built on every read rather than cached in a field.
    /// </summary>
    public override ISymbol Image => new LibrarySymbol("[GRID3X]eg_distance_indicator.wmf");

    public override string CellSubType => "Settings.DistanceIndicator";

    /// <summary>
    /// Created during static initialization, before any member is first used; the constructor reads
    /// no static fields, so its place among the fields does not matter.
    /// </summary>
    public static readonly EyeGazeDistanceIndicatorLiveCellInfo Instance = new EyeGazeDistanceIndicatorLiveCellInfo();

    public override string DisplayName => StringTranslator.T
    (
        "Eye gaze distance indicator",
        "Live Cell Types"
    );

    public override string ShortDescription => StringTranslator.T
    (
        "Displays the eye gaze distance indicator.",
        "Live Cell Types"
    );

    /// <summary>
    /// The parts are compile-time constants joined into a single string, so the paragraph breaks
    /// travel inside the one text handed to the translator.
    /// </summary>
    public override string LongDescription => StringTranslator.T
    (
        "Displays the eye gaze distance indicator.\n\n"
        + "You can choose to show or hide the labels.\n\n"
        + "You can choose if this cell has default colour coding or matches your grid sets styling.\n\n"
        + "If your camera does not support this feature the cell will be hidden.",
        "Live Cell Types"
    );

    /// <summary>
    /// Two-second interval, exposed as a static readonly value so readers share it and cannot
    /// reassign it.
    /// </summary>
    public static readonly TimeSpan EyeStatusRefreshTime = TimeSpan.FromSeconds(2);
}

/// <summary>
/// Same pattern as the indicator cell, plus a unit parameter that decides between centimetres and
/// inches.
/// </summary>
public class EyeGazeDistanceLiveCellInfo : EyeGazeLiveCellInfoDefinitionBase
{
    private EyeGazeDistanceLiveCellInfo()
    {
    }

    public override bool SymbolizeCommandPreview => true;

    public override ISymbol Image => new LibrarySymbol("[GRID3X]eg_camera_distance.wmf");

    public override string CellSubType => "Settings.Distance";

    public static readonly EyeGazeDistanceLiveCellInfo Instance = new EyeGazeDistanceLiveCellInfo();

    public override string DisplayName => StringTranslator.T
    (
        "Camera distance measurement",
        "Live Cell Types"
    );

    public override string ShortDescription => StringTranslator.T
    (
        "Display the approximate distance from the user's eyes to the eye gaze camera.",
        "Live Cell Types"
    );

    public override string LongDescription => StringTranslator.T
    (
        "Display the approximate distance from the user's eyes to the eye gaze camera.\n"
        + "You can select the units displayed from centimetres and inches.\n\n"
        + "You can choose if this cell has colour coding or matches your grid sets styling.\n\n"
        + "If your camera does not support this feature the cell will be hidden.",
        "Live Cell Types"
    );

    /// <summary>
    /// The single key behind GetUnit, SetUnit and the parameter definition; renaming it in one
    /// place alone would make lookups miss the declared parameter.
    /// </summary>
    const string _unitTypeKey = "Unit";

    /// <summary>
    /// Casts the stored Value straight to the unit enum; this works because SetUnit and the
    /// declared default store that enum type.
    /// </summary>
    public static SyreVan.EyeGaze.Monitor.MonitorDistanceUnit GetUnit(CellParameters parameters)
    {
        return (SyreVan.EyeGaze.Monitor.MonitorDistanceUnit)parameters[_unitTypeKey].Value;
    }

    /// <summary>
    /// The argument named appearance is the distance unit to store under the unit key.
    /// </summary>
    public static void SetUnit(CellParameters parameters, SyreVan.EyeGaze.Monitor.MonitorDistanceUnit appearance)
    {
        parameters[_unitTypeKey].Value = appearance;
    }

    /// <summary>
    /// Builds a fresh one-element array on each read; a cell with no explicit choice starts at
    /// Centimetres.
    /// </summary>
    public override IEnumerable<ParameterDefinition> AdditionalParameterDefinitions => new[]
    {
        new EnumParameterDefinition<SyreVan.EyeGaze.Monitor.MonitorDistanceUnit>(_unitTypeKey, SyreVan.EyeGaze.Monitor.MonitorDistanceUnit.Centimetres),
    };
}
