/*
 * Defines the internal minesweeper sweep command, which carries the chosen space's board
 * coordinates as two integer parameters defaulting to 0. Helpers read and write X and Y by key in
 * a parameter dictionary, and the command executes as input. The single instance is created on
 * first access.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

public class SweepCommandDefinition : InternalCommandDefinition
{
    public const string CommandID = "internal.minesweeperselectautocontentcell";
    private static SweepCommandDefinition _instance;
    private const string XParameterKey = "X";
    private const string YParameterKey = "Y";
    
    public static SweepCommandDefinition Instance => _instance ?? (_instance = new SweepCommandDefinition());
    
    public override string ID => CommandID;
    
    private SweepCommandDefinition()
    {
    }
    
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.Input;
    }
    
    public static int GetX(ParameterDictionary parameters)
    {
        // Unboxing cast, so the dictionary must hold an int under this key, as the parameter
        // definitions below provide.
        return (int) parameters[XParameterKey].Value;
    }
    
    public static void SetX(ParameterDictionary parameters, int value)
    {
        parameters[XParameterKey].Value = value;
    }
    
    public static int GetY(ParameterDictionary parameters)
    {
        return (int) parameters[YParameterKey].Value;
    }
    
    public static void SetY(ParameterDictionary parameters, int value)
    {
        parameters[YParameterKey].Value = value;
    }
    
    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            // These two keys are the ones the getters and setters above index.
            yield return new IntParameterDefinition(XParameterKey, 0);
            yield return new IntParameterDefinition(YParameterKey, 0);
        }
    }
}
