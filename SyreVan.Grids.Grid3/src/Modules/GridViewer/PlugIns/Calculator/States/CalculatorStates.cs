/*
 * States of the calculator plug-in's input and result handling.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States;

public enum CalculatorStates
{
    AccumulationState,
    DecimalState,
    ErrorState,
    AnswerState
}
