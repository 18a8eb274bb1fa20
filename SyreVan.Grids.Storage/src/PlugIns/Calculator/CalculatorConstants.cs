/*
 * String IDs for the calculator plug-in's commands, each the Calculator prefix, a dot and a name,
 * so AddCommandId is Calculator.Add.
 */
namespace SyreVan.Grids.Storage.PlugIns.Calculator;

public static class CalculatorConstants
{
    /// <summary>
    /// Public and const, so its value is copied into referencing assemblies at compile time; the
    /// internal IDs below are rebuilt from it whenever this assembly compiles.
    /// </summary>
    public const string CalculatorPlugInID = "Calculator";

    /// <summary>
    /// One command per digit key, Zero to Nine, then the four operators and Equals.
    /// </summary>
    internal const string ZeroCommandId = $"{CalculatorPlugInID}.Zero";
    internal const string OneCommandId = $"{CalculatorPlugInID}.One";
    internal const string TwoCommandId = $"{CalculatorPlugInID}.Two";
    internal const string ThreeCommandId = $"{CalculatorPlugInID}.Three";
    internal const string FourCommandId = $"{CalculatorPlugInID}.Four";
    internal const string FiveCommandId = $"{CalculatorPlugInID}.Five";
    internal const string SixCommandId = $"{CalculatorPlugInID}.Six";
    internal const string SevenCommandId = $"{CalculatorPlugInID}.Seven";
    internal const string EightCommandId = $"{CalculatorPlugInID}.Eight";
    internal const string NineCommandId = $"{CalculatorPlugInID}.Nine";
    internal const string AddCommandId = $"{CalculatorPlugInID}.Add";
    internal const string SubtractCommandId = $"{CalculatorPlugInID}.Subtract";
    internal const string MultiplyCommandId = $"{CalculatorPlugInID}.Multiply";
    internal const string DivideCommandId = $"{CalculatorPlugInID}.Divide";
    internal const string EqualsCommandId = $"{CalculatorPlugInID}.Equals";
    internal const string DecimalPointCommandId = $"{CalculatorPlugInID}.Clear";
}
