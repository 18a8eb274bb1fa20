/*
 * Stores a grid set's appearance options with constructor defaults, and adds two static helpers:
 * one turns each cell-spacing value into a fractional metric computed once as a power series, the
 * other steps a computer-control cell size along a fixed ten-step ladder and clamps values to its
 * ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.GridSetSettings
{
    public class AppearanceSettings : KeepsUnknownNodesBase
    {
        [DefaultValue(CellSpacing.Medium)]
        public CellSpacing CellSpacing { get; set; }

        [DefaultValue(true)]
        public bool HideEmptyCells { get; set; }

        [DefaultValue(false)]
        public bool TextAtTop { get; set; }

        [DefaultValue(Theme.Flat)]
        public Theme Theme { get; set; }

        [DefaultValue(1.0)]
        public double ComputerControlCellSize { get; set; }

        public AppearanceSettings()
        {
            CellSpacing = CellSpacing.Medium;
            HideEmptyCells = true;
            TextAtTop = false;
            Theme = Theme.Modern;
            ComputerControlCellSize = 1;
        }
    }

    public static class CellSpacingHelper
    {
        private static Dictionary<CellSpacing, double> _cellSpacings;
 
        static CellSpacingHelper()
        {
            _cellSpacings = new Dictionary<CellSpacing, double>();

            foreach (CellSpacing cellSpacing in Enum.GetValues(typeof(CellSpacing)).Cast<CellSpacing>())
            {
                // The enum's integer value shifts the exponent, so a member valued 0 gets exponent
                // 3: 1.618^3 ≈ 4.236, divided by 100 ≈ 0.0424, and each step up or down multiplies
                // or divides by about 1.618.
                var exponent = ((int)cellSpacing) + 3; //all increments and decrement from 3 (medium)
                _cellSpacings.Add(cellSpacing, Math.Pow(1.61800339887, exponent)/100);
            }
        }

        public static double GetMetric(this CellSpacing cellSpacing)
        {
            // An integer cast to CellSpacing that is not a defined member falls back to Medium's
            // metric instead of throwing.
            if (!_cellSpacings.ContainsKey(cellSpacing))
                cellSpacing = CellSpacing.Medium;
            return _cellSpacings[cellSpacing];
        }
    }

    public static class ComputerControlCellSizeHelper
    {
        private static readonly double[] _all = { 0.4, 0.5, 0.65, 0.8, 1.0, 1.25, 1.5, 2.0, 2.5, 3.0 };

        public static IEnumerable<double> All
        {
            get
            {
                return _all;
            }
        }

        public static double Increase(double value)
        {
            // Takes the first ladder entry strictly above value, so 1.0 gives 1.25 and 0.7 gives
            // 0.8; at or past 3.0 nothing remains, FirstOrDefault yields 0 and Maximum is
            // returned.
            var increasedValue = All.SkipWhile(s => s <= value).FirstOrDefault();
            if(increasedValue == 0)
                return Maximum;
            return increasedValue;
        }

        public static double Decrease(double value)
        {
            // Walks the ladder from the top to the first entry strictly below value, so 1.0 gives
            // 0.8; at or below 0.4 the default 0 maps to Minimum.
            var increasedValue = All.Reverse().SkipWhile(s => s >= value).FirstOrDefault();
            if(increasedValue == 0)
                return Minimum;
            return increasedValue;
        }

        public static double Minimum
        {
            get { return All.Min(); }
        }

        public static double Maximum
        {
            get { return All.Max(); }
        }

        public static double EnsureInRange(double value)
        {
            // Clamps to 0.4–3.0 without snapping to a step, so 0.7 stays 0.7.
            return Math.Min(Maximum, Math.Max(Minimum, value));
        }
    }
}
