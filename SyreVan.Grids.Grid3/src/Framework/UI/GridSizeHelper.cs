/*
 * Works out grid layout sizes, in metric units and in pixels, from row and column sizes and a
 * theme-scaled cell spacing. Calculate counts the gaps and totals the cell sizes, and each public
 * method supplies a delegate that combines them into its own result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Framework.UI {
  public static class GridSizeHelper {
    private delegate double DoMathsDelegate(double spaces, double cells, double spacing);

    public static double CalcuateComputerControlGridSize(IEnumerable<ColumnRowSize> rowColumnSizes, CellSpacing cellSpacing, Theme theme) {
      // Total length in metric units: the sum of the cell sizes plus all the gap spacing.
      return Calculate(rowColumnSizes.Select(x => x.GetMetric()), cellSpacing, theme, (spaces, cells, spacing) => cells + spacing);
    }

    public static double CalculateActualSpacing(double width, IEnumerable<double> columns, double height, IEnumerable<double> rows, CellSpacing cellSpacing, Theme theme) {
      // Uses the smaller of the two axis results so the same spacing fits both width and height.
      return Math.Min(CalculateActualSpacing(width, columns, cellSpacing, theme), CalculateActualSpacing(height, rows, cellSpacing, theme));
    }

    private static double CalculateActualSpacing(double length, IEnumerable<double> rowColumnSizes, CellSpacing cellSpacing, Theme theme) {
      // length / (cells + spacing) converts metric units to pixels, and spacing / spaces is the
      // spacing of one gap. For example, length 900, three sizes of 1 and a theme spacing of 0.25
      // give 8 gaps and spacing 2. That is 900 / 5 × 0.25 = 45.
      return Calculate(rowColumnSizes, cellSpacing, theme, (spaces, cells, spacing) => length / (cells + spacing) * (spacing / spaces));
    }

    private static double Calculate(IEnumerable<double> rowColumnSizes, CellSpacing cellSpacing, Theme theme, DoMathsDelegate sum) {
      // Each cell has two gaps, plus two more: 3 cells give 8 gaps.
      var spaces = ((rowColumnSizes.Count() * 2) + 2);
      return sum(spaces, rowColumnSizes.Sum(), GetThemeSpacing(cellSpacing, theme) * spaces);
    }

    public static double CalculateScaleFactor(double width, double height) {
      // A 1024×768 area gives a scale factor of exactly 1.0.
      return (width + height) / 1792;
    }

    public static double GetThemeSpacing(CellSpacing cellSpacing, Theme theme) {
      return cellSpacing.GetMetric() * ThemeInfo.ForTheme(theme).CellSpacingCoefficient;
    }
  }
}
