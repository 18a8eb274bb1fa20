using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

/// <summary>
/// Base class for eye gaze live cells.
/// </summary>    
public abstract class EyeGazeLiveCellInfoDefinitionBase : LiveCellInfoDefinitionBase
{
    private const string AppearanceKey = "Appearance";
    private const EyeGazeMonitorAppearance DefaultAppearance = EyeGazeMonitorAppearance.PositioningGuide;
    private const EyeGazeMonitorAppearance MigrationDefaultAppearance = EyeGazeMonitorAppearance.CellStyle;

    /// <summary>
    /// Category of the eye gaze live cell.
    /// </summary>
    public sealed override CommandCategory Category => CommandCategories.AccessEyeGaze;

    /// <summary>
    /// Gets any additional parameters definitions included eye gaze cell live info.
    /// </summary>
    public virtual IEnumerable<ParameterDefinition> AdditionalParameterDefinitions => Enumerable.Empty<ParameterDefinition>();

    /// <summary>
    /// Gets the set of parameters for this eye gaze live cell info.
    /// </summary>
    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new EnumParameterDefinition<EyeGazeMonitorAppearance>(
                AppearanceKey,
                defaultValue: DefaultAppearance,
                migrationDefault: MigrationDefaultAppearance);

            foreach (var parameterDefinition in this.AdditionalParameterDefinitions)
            {
                yield return parameterDefinition;
            }
        }
    }

    /// <summary>
    /// Get the current value for <see cref="EyeGazeMonitorAppearance"/> for the eye gaze monitor from
    /// the provided parameters.
    /// </summary>
    /// <param name="parameters">Parameters set to get the value from.</param>
    public static EyeGazeMonitorAppearance GetAppearance(CellParameters parameters) =>
        (EyeGazeMonitorAppearance)parameters[AppearanceKey].Value;

    /// <summary>
    /// Set the <see cref="EyeGazeMonitorAppearance"/> to display on the eye gaze monitor in the provided parameters.
    /// </summary>
    /// <param name="parameters">Parameters set to updated value in.</param>
    /// <param name="appearance">New value to set for option.</param>
    public static void SetAppearance(CellParameters parameters, EyeGazeMonitorAppearance appearance) =>
        parameters[AppearanceKey].Value = appearance;
}
