/*
 * Arithmetic operations the calculator plug-in can apply, plus None.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator;

public enum CalculatorOperations
{
    Add,
    Subtract,
    Divide,
    Multiply,
    None
}
